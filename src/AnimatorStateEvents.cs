/*
 * Exposes an animator state's enter, finish and exit as assignable delegates. The finish event
 * fires at most once per entry, when a non-looping state reaches its end.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class AnimatorStateEvents : StateMachineBehaviour
{
	public string EventName;
	/// <summary>
	/// Each delegate starts as an empty lambda, so it can be invoked without a null check when
	/// nothing is subscribed.
	/// </summary>
	public Action<Animator, AnimatorStateInfo, int> EventStateEnter = delegate { };
	public Action<Animator, AnimatorStateInfo, int> EventAnimationFinished = delegate { };
	public Action<Animator, AnimatorStateInfo, int> EventStateExit = delegate { };
	
	private bool _animationFinished;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		_animationFinished = false;
		EventStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if (!_animationFinished && !stateInfo.loop){
			// A normalizedTime of 1.0 means one full pass. A reversed state, such as one with
			// speed -1, finishes when its time drops to 0 instead.
			if (stateInfo.normalizedTime >= 1 || stateInfo.normalizedTime <= 0 && stateInfo.speed < 0){
				// the animation is finished, execute delegate just once
				_animationFinished = true;
				EventAnimationFinished(animator, stateInfo, layerIndex);
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		_animationFinished = true;
		EventStateExit(animator, stateInfo, layerIndex);
	}
}
