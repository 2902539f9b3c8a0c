/*
 * A tutorial popup where the player picks a name. It fills in a random name from player data and
 * enables confirm only for names of three or more characters. Confirming sends a name-change
 * request to the server. While enabled, it listens for the server's received-state reply and plays
 * an animator trigger to move on or to flag the name. DestroyPopUp runs the callback set through
 * OnSuccess and then removes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialNameInput : MonoBehaviour
{
	// Fields
	[SerializeField]
	private Animator _animatorController;
	[SerializeField]
	private InputField _nameInput;
	[SerializeField]
	private Button _confirmButton;
	/// <summary>
	/// The no-op default lets DestroyPopUp invoke the callback even when OnSuccess was never
	/// called.
	/// </summary>
	private Action _successCallback = delegate
	{
	};

	// Properties
	private Animator AnimatorController => _animatorController;
	private InputField NameInput => _nameInput;
	private Button ConfirmButton => _confirmButton;
	public Action SuccessCallback
	{
		get
		{
			return this._successCallback;
		}
		set
		{
			this._successCallback = value;
		}
	}

	// Methods
	public void Awake()
	{
		this.ResetName();
	}

	public void ResetName()
	{
		this.NameInput.text = RPC_LS_ClientDatabaseInit.instance.playerData.randomPlayerName;
	}

	private void OnEnable()
	{
		// This subscription is paired with the removal in OnDisable. A reply that arrives while
		// the popup is disabled is not handled.
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += this.OnNameValidated;
	}

	private void OnDisable()
	{
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= this.OnNameValidated;
	}

	private void OnNameValidated(RPC_Received_State rpc)
	{
		// Replies about any other RPC are ignored.
		if (rpc.received_rpc != FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_NAMECHANGE)
			return;
		// Any name-change reply disables confirm. Editing the text runs OnNameChanged, which can
		// enable it again.
		this.ConfirmButton.interactable = false;
		switch (rpc.receive_state)
		{
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS:
				// The local player name changes only after the server reports success.
				RPC_LS_ClientDatabaseInit.instance.playerData.mPlayername = this.NameInput.text;
				this.AnimatorController.SetTrigger("Continue");
				break;
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NAME_IS_FORBIDDEN:
				this.AnimatorController.SetTrigger("InvalidName");
				break;
		}
	}

	public void DestroyPopUp()
	{
		this.SuccessCallback.Invoke();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnNameChanged(string name)
	{
		// For example, "Al" leaves the button disabled and "Ali" enables it.
		this.ConfirmButton.interactable = (name.Length >= 3);
	}

	public void OnNameConfirmed()
	{
		RPC_LS_Player_NameChange rpc_LS_Player_NameChange = new RPC_LS_Player_NameChange(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, this.NameInput.text);
		LIVE_TCP_Connection_LS.instance.SendToLS(rpc_LS_Player_NameChange, true);
	}

	public void OnSuccess(Action callback)
	{
		this.SuccessCallback = callback;
	}
}
