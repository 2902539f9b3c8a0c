/*
 * Pop-up for adding a friend by code: sending is allowed only when the typed code matches the
 * length of the player's own friend code, and sending issues an add request through
 * LIVE_TCP_Connection_PS and closes the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterFriendCodePopUp : MonoBehaviour
{
    [SerializeField] private InputField _codeInputField;
    [SerializeField] private Button _sendButton;

    private void OnEnable()
    {
        _codeInputField.text = string.Empty;
        OnChangeInput();
    }
    public void OnCloseClicked()
    {
        _codeInputField.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void OnChangeInput()
    {
        // Only the length is checked: with an eight-character own code, any eight-character input
        // enables the button.
        _sendButton.interactable = _codeInputField.text.Length == RPC_LS_ClientDatabaseInit.instance.playerData.mFriendCode.Length;

    }

    public void OnSendCodeClicked()
    {
        string code = _codeInputField.text;
        
        RPC_PS_Friendlist_Add rpcAdd = new RPC_PS_Friendlist_Add(code);
        LIVE_TCP_Connection_PS.instance.SendToPS(rpcAdd, false);
        OnCloseClicked();
    }
}
