/*
 * Passes retry and cancel button presses to listeners through static events, and shows or hides
 * the pop-up.
 */
using UnityEngine;

public class NoInternetOverlay : MonoBehaviour
{

    [SerializeField]
    private GameObject _popUp;
    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public static event OnButtonDelegate EventOnRetry = () => { };
    public static event OnButtonDelegate EventOnCancel = () => { };

    public void OnRetry()
    {
        EventOnRetry();
    }

    public void OnCancel()
    {
        EventOnCancel();
    }

    public void EnablePopUp(bool enable)
    {
        _popUp.SetActive(enable);
    }

    public delegate void OnButtonDelegate();
}
