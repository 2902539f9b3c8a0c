/*
 * Plays Animation clips on this object by enum key and reports when they end. StartAnimation looks
 * up the clip registered for an ANIMATIONS value, plays it, and starts CancelAnim for the clip's
 * length. CancelAnim then fires OnAnimationFinishedEvent and resets activeAnimation.
 * SendAnimationMessage forwards strings to OnAnimationMessageEvent. Both events start with an
 * empty delegate, so raising them needs no null check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animation))]
public class AnimationManager : SingletonMonobehaviour<AnimationManager>
{
	public enum ANIMATIONS
	{
		INVALIDE,
		DUELSTART,
	}

	[System.Serializable]
	public class AnimValues
	{
		public ANIMATIONS animationType;
		public AnimationClip animClip;
	}

	public List<AnimValues> animValues = new List<AnimValues>(); //Mountable AnimationClips

	public static event AnimationMessageDelegate OnAnimationMessageEvent = delegate { };
	public static event AnimationFinishedDelegate OnAnimationFinishedEvent = delegate { };

	public void SendAnimationMessage(string message)
	{
		AnimationManager.OnAnimationMessageEvent(message);
	}

	/// <summary>
	/// Shared static: set when a clip starts and reset to INVALIDE once its length has passed.
	/// </summary>
	public static ANIMATIONS activeAnimation = ANIMATIONS.INVALIDE;

	public static void StartAnimation(ANIMATIONS animType)
	{
		// The loop does not stop at a match. If several entries share the type, each is assigned
		// and played in turn, the last one stays as the clip, and one finish timer starts per
		// match.
		for (int i = 0; i < SingletonMonobehaviour<AnimationManager>.Instance.animValues.Count; i++)
		{
			if (SingletonMonobehaviour<AnimationManager>.Instance.animValues[i].animationType == animType)
			{
				activeAnimation = animType;
				SingletonMonobehaviour<AnimationManager>.Instance.GetComponent<Animation>().clip = SingletonMonobehaviour<AnimationManager>.Instance.animValues[i].animClip;
				SingletonMonobehaviour<AnimationManager>.Instance.GetComponent<Animation>().Play();
				// The finish timer uses the clip length in seconds; for example, a 2.5 s clip
				// raises finished 2.5 s later.
				SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(CancelAnim(SingletonMonobehaviour<AnimationManager>.Instance.GetComponent<Animation>().clip.length));
			}
		}
	}

	static IEnumerator CancelAnim(float length)
	{
		yield return new WaitForSeconds(length);
		// Reports whatever activeAnimation holds when the wait ends, which can be a later
		// animation that started in the meantime.
		AnimationManager.OnAnimationFinishedEvent(activeAnimation);
		activeAnimation = AnimationManager.ANIMATIONS.INVALIDE;
	}

}
