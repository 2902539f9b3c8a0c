/*
 * Forwards animator state callbacks to UnityEvents wired in the inspector. On enable it finds each
 * AnimatorStateEvents behaviour in the referenced Animator whose EventName equals its own and
 * subscribes its three handlers to that behaviour's enter, finished and exit events. On disable it
 * unsubscribes them the same way. Each handler only invokes the matching UnityEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class AnimationStateEventWrapper : MonoBehaviour
{
    [SerializeField] private Animator AnimatorController;
    [SerializeField] private string EventName;

    public UnityEvent EventStateEnter;
    public UnityEvent EventAnimationFinished;
    public UnityEvent EventStateExit;
    
    void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The null check skips a UnityEvent that was never assigned.
        if (EventStateEnter != null)
            EventStateEnter.Invoke();
    }

    void OnAnimationFinished(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (EventAnimationFinished != null)
            EventAnimationFinished.Invoke();
    }

    void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (EventStateExit != null)
            EventStateExit.Invoke();
    }

    public void OnEnable()
    {
        // Each += adds another delegate, so OnEnable and OnDisable must stay paired; enabling
        // twice without disabling would make each event fire twice.
        foreach (AnimatorStateEvents eventComponent in AnimatorController.GetBehaviours<AnimatorStateEvents>())
        {
            if (eventComponent.EventName == EventName)
            {
                eventComponent.EventStateEnter += OnStateEnter;
                eventComponent.EventAnimationFinished += OnAnimationFinished;
                eventComponent.EventStateExit += OnStateExit;
            }
        }
    }

    public void OnDisable()
    {
        foreach (AnimatorStateEvents eventComponent in AnimatorController.GetBehaviours<AnimatorStateEvents>())
        {
            if (eventComponent.EventName == EventName)
            {
                eventComponent.EventStateEnter -= OnStateEnter;
                eventComponent.EventAnimationFinished -= OnAnimationFinished;
                eventComponent.EventStateExit -= OnStateExit;
            }
        }
    }
}
