/*
 * Slides a configured object between two local positions by linear interpolation over 1/speed
 * seconds of real time, then hands viewCallback to the optional callback.
 */
using System.Collections;
using UnityEngine;

public class AreaCategoryViewAnimation : MonoBehaviour {

	public delegate void AreaCategoryCallBack( GameObject go );

	[SerializeField]
	private GameObject _gameObjectToAnimate;

	public IEnumerator AnimateView(float animationSpeed, Vector3 originPos, Vector3 targetPos, AreaCategoryCallBack callback = null, GameObject viewCallback = null) {
		float animationStartTime = Time.realtimeSinceStartup;
		float localAnimationTime = 0;

		// At speed 2 the slide ends after about 0.5 s; a last t above 1 is clamped by Vector3.Lerp
		// to the target.
		while( localAnimationTime <= 1 ) {
			localAnimationTime =( Time.realtimeSinceStartup - animationStartTime ) * animationSpeed;
			_gameObjectToAnimate.transform.localPosition = Vector3.Lerp(originPos, targetPos, localAnimationTime);
			yield return new WaitForEndOfFrame();
		}

		if( callback != null ) {
			callback(viewCallback);
		}

		yield return null;
	}
}
