/*
 * Lets animation events and UI pull an Animator trigger on the same object, and fire or look up
 * inspector-configured UnityEvents, by string name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class AnimatorEvents : MonoBehaviour
{
    private Animator _animatorController;
    [SerializeField] private EventWrapper[] Events;

    protected Animator AnimatorController
    {
        // Fetches the Animator on first access and caches it; RequireComponent guarantees one
        // exists.
        get { return _animatorController ?? (_animatorController = GetComponent<Animator>()); }
    }

    public void Trigger(string trigger)
    {
        AnimatorController.SetTrigger(trigger);
    }

    public void FireEvent(string eventName)
    {
        // Invokes every entry with a matching name, not just the first.
        for (int i = 0; i < Events.Length; ++i)
        {
            if (Events[i].EventName == eventName)
                Events[i].Event.Invoke();
        }
    }

    public UnityEvent GetEvent(string eventName)
    {
        for (int i = 0; i < Events.Length; ++i)
        {
            if (Events[i].EventName == eventName)
                return Events[i].Event;
        }
        // Null when nothing matches; unlike FireEvent, only the first match is returned.
        return null;
    }

    [Serializable]
    public class EventWrapper
    {
        public string EventName;
        public UnityEvent Event;
    }
}
