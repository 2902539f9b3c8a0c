/*
 * Bridges a reward's Animator to UnityEvents: Show and Hide set the Visible bool, and the private
 * handlers relay the add-start, add-end and hide moments to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class RewardEvents : MonoBehaviour
{
    private Animator _controller;
    private Animator Controller { get { return _controller ?? (_controller = GetComponent<Animator>()); } }

    public UnityEvent EventStartAdd;
    public UnityEvent EventEndAdd;
    public UnityEvent EventHide;
    public UnityEvent EventAfterHide;

    public void Show()
    {
        Controller.SetBool("Visible", true);
    }

    public void Hide()
    {
        Controller.SetBool("Visible", false);
    }

    private void OnStartAdd()
    {
        EventStartAdd.Invoke();
    }

    private void OnEndAdd()
    {
        EventEndAdd.Invoke();
    }

    private void OnHide()
    {
        EventHide.Invoke();
        // EventAfterHide fires only after every EventHide listener has run, so it can build on
        // their work.
        EventAfterHide.Invoke();
    }
}
