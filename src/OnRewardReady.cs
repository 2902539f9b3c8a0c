/*
 * Exposes OnRewardAnimationReady, which does nothing when called.
 */
using UnityEngine;

public class OnRewardReady : MonoBehaviour {
	public void OnRewardAnimationReady() {
	}

}
