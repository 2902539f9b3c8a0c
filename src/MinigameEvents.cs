/*
 * Relays Animator animation events to UnityEvents assigned in the inspector. OnEnterFinished and
 * OnRerollStartFinished each invoke their matching event.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof (Animator))]
public class MinigameEvents : MonoBehaviour
{
    private Animator _controller;

    private Animator Controller
    {
        // Fetches the Animator on first use and caches it.
        get { return _controller ?? (_controller = GetComponent<Animator>()); }
    }

    public void OnEnterFinished()
    {
        EventEnterFinished.Invoke();
    }

    public void OnRerollStartFinished()
    {
        EventRerollStartFinished.Invoke();
    }

    public UnityEvent EventEnterFinished;
    public UnityEvent EventRerollStartFinished;

}
