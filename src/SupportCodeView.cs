/*
 * Shows the player's switch code from the client database's player data, forces the login button's
 * layout to rebuild in Start, and opens the login popup on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportCodeView : MonoBehaviour
{
    [SerializeField]
    private Text _codeText;

    [SerializeField]
    private GameObject _loginPopup;

    [SerializeField]
    private RectTransform _loginButtonTransform;

    void Awake()
    {
        _codeText.text = RPC_LS_ClientDatabaseInit.instance.playerData.switchCode;
    }

    private void Start()
    {
        // The rebuild runs in Start, after all Awake calls, and applies the button's layout at
        // once instead of at the end of the frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_loginButtonTransform);
    }

    public void OnLoginButtonClick()
    {
        _loginPopup.SetActive(true);
    }
}
