/*
 * Counts frames over roughly one-second windows in Update and draws the last window's count as an
 * FPS label in the top-left corner.
 */
using UnityEngine;

public class FPSCartoon : MonoBehaviour {

	//variables
	float timeleft;  // Left time for current interval
	float fps;
	int frames;
	readonly GUIStyle guiStyleHeader = new GUIStyle ();

	void Awake(){
		this.guiStyleHeader.fontSize = 14;
		this.guiStyleHeader.normal.textColor = new Color(1,1,1);
	}

	void OnGUI ()
	{
		GUI.Label( new Rect(0, 0, 30, 30), "FPS: " + (int)this.fps, this.guiStyleHeader);
	}

	void Update ()
	{
		//calc FPS
		this.timeleft -= Time.deltaTime;
		this.frames++;

		if (this.timeleft <= 0.0)
		{
			// timeleft starts at zero, so the first window closes on the very first frame and fps
			// shows 1 until the next window ends.
			this.fps = frames;
			this.timeleft = 1.0F;
			this.frames = 0;
		}

	}
		
}
