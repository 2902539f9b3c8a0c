/*
 * Shows and hides a pop-up, either through an Animator's "Visible" bool or, when there is no
 * Animator, by toggling the object directly. Hiding either destroys or deactivates the object,
 * depending on _destroyOnHide.
 */
using System;
using UnityEngine;

public class PopUpBase : MonoBehaviour
{
    [SerializeField]
    private Animator _animatorController;
    [SerializeField]
    private bool _destroyOnHide = true;

    public System.Action<PopUpBase> EventPopUpShow = (a) => { };
    public System.Action<PopUpBase> EventPopUpHide = (a) => { };

    public bool Visible
    {
        get
        {
            return _animatorController != null ? _animatorController.GetBool("Visible") : gameObject.activeSelf;
        }
        // With an Animator, the setter only changes the bool; OnShow and OnHide are not called
        // from here.
        set
        {
            if (_animatorController != null)
            {
                _animatorController.SetBool("Visible", value);
            }
            else
            {
                gameObject.SetActive(value);

                if (value)
                {
                    OnShow();
                }
                else
                {
                    OnHide();
                }
            }
        }
    }

    public virtual void Show()
    {
        // The object is activated before Visible is set, so the Animator path runs on an active
        // object.
        gameObject.SetActive(true);
        Visible = true;
    }

    public virtual void OnShow()
    {
        EventPopUpShow(this);
    }

    public virtual void Hide()
    {
        // The main menu overlay is turned off before the pop-up starts hiding.
        MainMenuHolder.Instance.ActiveOverlay(false);
        Visible = false;

    }

    public virtual void OnHide()
    {
        // The hide event is raised before destruction, so listeners still receive a live object.
        EventPopUpHide(this);


        if (_destroyOnHide)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
}
