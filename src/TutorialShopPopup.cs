/*
 * Closes this popup by firing the animator's "Close" trigger whenever OnPageChanged is called.
 */
using UnityEngine;

public class TutorialShopPopup : MonoBehaviour
{
    [SerializeField] private Animator _animatorController;

    private Animator AnimatorController { get { return _animatorController; } }

    #region Core Functions

    private void OnPageChanged()
    {
        AnimatorController.SetTrigger("Close");
    }

    #endregion
}
