/*
 * Drives a portal's Animator: Open fires the Open trigger, and OnOpen and OnClose pass straight to
 * the UnityEvents wired in the inspector. The Animator is looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class PortalEvents : MonoBehaviour
{
    private Animator _controller;
    private Animator Controller { get { return _controller ?? (_controller = GetComponent<Animator>()); } }

    public UnityEvent EventOpen;
    public UnityEvent EventClose;

    public void OnOpen()
    {
        EventOpen.Invoke();
    }

    public void Open()
    {
        Controller.SetTrigger("Open");
    }

    public void OnClose()
    {
        EventClose.Invoke();
    }
}
