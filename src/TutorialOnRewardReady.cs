/*
 * Holds an empty method that an animation event can call when the reward is ready.
 */
using UnityEngine;

public class TutorialOnRewardReady : MonoBehaviour
{
	// Methods
	public void TutorialOnRewardAnimationReady()
	{
	}
}
