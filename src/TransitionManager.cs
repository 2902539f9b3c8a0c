/*
 * Plays a transition when a main menu page loads. A camera renders into a texture twice the screen
 * size, which this RawImage shows. Each page-load event runs a one-second shader progress
 * animation, then clears the transition canvas and hides the image. Init subscribes to the page
 * loader event and CleanUp unsubscribes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransitionManager : SingletonMonobehaviour<TransitionManager>
{
	private Material transitionMaterial;

	private Canvas transitionCanvas;

	private RenderTexture transitionTexture;

	[SerializeField]
	private Camera transitionCam;

	protected override void Init()
	{
		transitionTexture = new RenderTexture(Screen.width * 2, Screen.height * 2, 100);
		transitionCam.targetTexture = transitionTexture;
		GetComponent<RawImage>().texture = transitionTexture;
		transitionCanvas = GameObject.Find("TransitionCanvas").GetComponent<Canvas>();
		transitionMaterial = GetComponent<RawImage>().material;
		PageLoader.MainMenuPageInitializeEvent += OnPageLoaded;
		GetComponent<RawImage>().enabled = false;
	}

	private void OnPageLoaded(string lastPageName, string currentPageName)
	{
		GetComponent<RawImage>().enabled = true;
		CancelTransition();
		StartCoroutine(OnPageLoadedCoroutine());
	}

	/// <summary>
	/// Stops any running animation and destroys every transition canvas child except the last one.
	/// With one child or none, nothing is destroyed.
	/// </summary>
	private void CancelTransition()
	{
		StopAllCoroutines();
		if (transitionCanvas.transform.childCount > 1)
		{
			for (int num = transitionCanvas.transform.childCount - 2; num >= 0; num--)
			{
				Destroy(transitionCanvas.transform.GetChild(num).gameObject);
			}
		}
	}

	private IEnumerator OnPageLoadedCoroutine()
	{
		// Progress rises from 0 toward 1 over about one second of frame time, about 60 frames at
		// 60 fps. The last frame writes slightly above 1, because the loop runs until the
		// remaining time falls below zero.
		float animationDuration = 1f;
		while (animationDuration >= 0f)
		{
			animationDuration -= Time.deltaTime;
			transitionMaterial.SetFloat("_Progress", 1f - animationDuration);
			yield return new WaitForEndOfFrame();
		}
		if (transitionCanvas.transform.childCount > 0)
		{
			for (int num = transitionCanvas.transform.childCount - 1; num >= 0; num--)
			{
				Destroy(transitionCanvas.transform.GetChild(num).gameObject);
			}
		}
		GetComponent<RawImage>().enabled = false;
	}

	protected override void CleanUp()
	{
		PageLoader.MainMenuPageInitializeEvent -= OnPageLoaded;
	}
}
