/*
 * Blurs the screen while the network layer reports the GUI as locked and removes the blur when it
 * is unlocked, doing nothing if no BlurManager instance exists.
 */
using UnityEngine;

public class GUILockManager : BaseManager<LOCKSTATE>
{

    protected override void Init()
    {
        NetworkResponseManager.EventOnGUILocked += OnGUILocked;
    }

    void OnGUILocked(bool locked)
    {
        if( BlurManager.Instance == null )
        {
            return;
        }

        if (locked)
        {
            BlurManager.ActivateBlur();
        }
        else
        {
            BlurManager.DeactivateBlur();
        }
    }

    protected override void CleanUp()
    {
        NetworkResponseManager.EventOnGUILocked -= OnGUILocked;
    }
}
