/*
 * Turns the object about y by the horizontal axis times speed, in degrees per frame rather than
 * per second.
 */
using UnityEngine;

public class RotationController : MonoBehaviour {
    public float speed = 1;
	
	void Update () {
        if (Input.GetAxis("Horizontal") != 0)
        {
            Vector3 tmp = this.transform.eulerAngles;
            tmp.y += Input.GetAxis("Horizontal") * speed;
            this.transform.eulerAngles = tmp;
        }
	}
}
