/*
 * Gates a login-with-code form. The login button is clickable only while the account name has at
 * least three characters and the switch code has exactly eight. Pressing it raises a static event
 * with both texts and locks the button. A received-state RPC then either shows a localized error
 * and unlocks the button, or hides the popup on success. The RPC handler is attached only while
 * the popup is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPopUp : MonoBehaviour
{
    [SerializeField]
    private Button              _loginButton            = null;

    [SerializeField]
    private Text                _accountName            = null;
    [SerializeField]
    private Text                _switchCode             = null;

    [SerializeField]
    private Text                _errorHandlingText      = null;

    private void Awake()
    {
        // Both fields start empty, so the button stays locked until the change handlers see valid
        // input.
        _loginButton.interactable = false;
    }

    private void OnEnable()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRPCReceive;
    }

    private void OnDisable()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRPCReceive;
    }

    public string setError
    {
        set
        {
            _errorHandlingText.text = value;
        }
    }

    /// <summary>
    /// Checks the new name against the switch code's current Text; e.g. name "abc" with an
    /// 8-character code enables the button, while "ab" locks it.
    /// </summary>
    public void OnAccountNameChange(string accountName)
    {
        if(accountName.Length < 3 || _switchCode.text.Length != 8)
        {
            _loginButton.interactable = false;
        }
        else
        {
            _loginButton.interactable = true;
        }
    }

    public void OnSwitchCodeChange(string switchCode)
    {
        if (switchCode.Length != 8 || _accountName.text.Length < 3)
        {
            _loginButton.interactable = false;
        }
        else
        {
            _loginButton.interactable = true;
        }
    }

    public void LoginWithCode()
    {
        // Listeners receive the raw Text contents, and the button stays locked until an error
        // reply makes it interactable again.
        EventLoginWithCode(_accountName.text, _switchCode.text);
        _loginButton.interactable = false;
    }

    private void OnRPCReceive(RPC_Received_State rpc)
    {
        switch(rpc.receive_state)
        {
            case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NAME_AND_DEVICECODE:
                setError = Localization.Get("ERROR_SWITCH_DEVICE");
                _loginButton.interactable = true;
                break;
            case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS:
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The empty delegate lets the event be raised with no subscribers without a null check.
    /// </summary>
    public static event LoginWithCode EventLoginWithCode = delegate { };
}
