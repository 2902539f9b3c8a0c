/*
 * Stops the configured sound effect through AudioManager when the base class calls Execute.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class AnimatorStateStopSound : AnimatorStateEventBase
{
	[SerializeField]
	private SFXFILES _sfx;

	protected override void Execute(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		AudioManager.StopAudio(_sfx);
	}
}
