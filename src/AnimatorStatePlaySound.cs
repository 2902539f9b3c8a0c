/*
 * Plays the configured sound effect through AudioManager when the base class calls Execute,
 * optionally as a one-shot.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class AnimatorStatePlaySound : AnimatorStateEventBase
{
	[SerializeField]
	private SFXFILES _sfx;
	[SerializeField]
	private bool _playOneShot;

	protected override void Execute(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		AudioManager.PlayAudio(_sfx, _playOneShot);
	}
}
