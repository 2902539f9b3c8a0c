/*
 * Runs the duel screen's page-level behaviour. Init counts and tracks duels, switches the main
 * camera to perspective, hides the main menu, plays the duel music, and subscribes to the duel
 * server connection state and two duel actions; CleanUp restores the orthographic camera and
 * unsubscribes. The end-turn and surrender buttons send turn-end and forfeit RPCs to the duel
 * server. Turn-start and pickable-creature actions decide whether the end-turn button can be used.
 * On a lost connection it waits for queued duel actions, then shows a disconnect popup unless the
 * match has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;

public class DuellPage : BaseMenuPage<DuellPage>, IPage {

	/// <summary>
	/// Set from each turn-start action and sent back in the turn-end RPC.
	/// </summary>
	[HideInInspector]
	public uint currentTurn;

	public Sprite deckEmpty;

	void subscribe()
	{
		DuelManager.GetActionEvent <RPC_DS_Action_PickableCreatures>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_PICKABLECREATURES).ActionEvent += OnCreaturePicked;
		DuelManager.GetActionEvent <RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent += OnTurnStart;
	}

	void unsubscribe()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_PickableCreatures>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_PICKABLECREATURES).ActionEvent -= OnCreaturePicked;
		DuelManager.GetActionEvent<RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent -= OnTurnStart;
	}

	protected override void Init()
	{
        // Read with a default of 0, then incremented and stored, so the first duel is tracked as
        // "Duel1".
        int duelCount = ObscuredPrefs.GetInt("DuelCount", 0);
        ObscuredPrefs.SetInt("DuelCount", ++duelCount);
        Services.Tracking.TrackEvent("Duel" + duelCount);
        Camera.main.orthographic = false;
		MainMenuHolder.Instance.SetHolderActive(false);
		AudioManager.PlayAudio (BGMFILES.DUELTHEME);
		LIVE_TCP_Connection_DS.instance.eventConnectionState += OnDSConnectionStateChanged;
		subscribe();
	}

	protected override void CleanUp()
	{
		if (Camera.main != null)
		{
			Camera.main.orthographic = true;
		}
		LIVE_TCP_Connection_DS.instance.eventConnectionState -= OnDSConnectionStateChanged;
		unsubscribe();
	}

	public void OnEndTurnButtonClicked()
	{
		SingletonMonobehaviour<DuelInputManager>.Instance.OnInputRequest (null);

		// The end-turn button stays disabled after sending until an action handler enables it
		// again.
		SingletonMonobehaviour<CreatureManager>.Instance.wrapper.endTurn.interactable = false;
		// Send EndTurn Notification ....
		var rpc = new RPC_DS_Action_TurnEnd(RPC_LS_ClientDatabaseInit.instance.playerData.playerId,currentTurn);

		LIVE_TCP_Connection_DS.instance.Send(rpc);
	}

	public void OnSurrenderButtonClicked() 
	{
		InfoManager.ShowQuestion(Localization.Get("RandomSurrenderInfo"), Localization.Get("RandomSurrenderHeader"), Localization.Get("Surrender_Confirm"), Localization.Get("Surrender_Resume"), OnSurrenderConfirm);
	}

	void OnSurrenderConfirm()
	{
		// Send Forfeit Notification ....
		var rpc = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_FORFEIT, RPC_LS_ClientDatabaseInit.instance.playerData.playerId);

		LIVE_TCP_Connection_DS.instance.Send(rpc);
		SingletonMonobehaviour<CreatureManager>.Instance.wrapper.surrender.interactable = false;
	}

	void OnCreaturePicked(RPC_DS_Action_PickableCreatures rpc)
	{
		if (rpc.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
		{
			// For this player, end turn can only be used when mMonsters is 0.
			SingletonMonobehaviour<CreatureManager>.Instance.wrapper.endTurn.interactable = rpc.mMonsters == 0;
		}
	}

	void OnTurnStart(RPC_DS_Action_TurnStart rpc)
	{
		currentTurn = rpc.mTurn;

		// On the opponent's turn the button is disabled; on this player's turn this handler does
		// not enable it.
		if (rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
		{
			SingletonMonobehaviour<CreatureManager>.Instance.wrapper.endTurn.interactable = false;
		}
	}

	// The Champions (meditate pose) will disappear or not disappear dependent on
	// their remaining hp
	public void FadeoutDeadChampions()
	{
		// Each champion is checked separately against its oldPlayerLife.
		if (((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p1.champion.GUID, true)).oldPlayerLife <= 0)
		{
			((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p1.champion.GUID, true)).DestroyCreature();
			((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p1.champion.GUID, true)).skillIcon.gameObject.SetActive(false);
		}

		if (((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p2.champion.GUID, true)).oldPlayerLife <= 0)
		{
			((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p2.champion.GUID, true)).DestroyCreature();
			((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p2.champion.GUID, true)).skillIcon.gameObject.SetActive(false);
		}
	}
	// Initiate ScreenShake
	public void ScreenShakeActivation(int strength)
	{
		ScreenShaker.ScreenShake(strength);
	}
	// Both Champions get damage
	public void ChampionGetBothMaxDmg()
	{
		((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p1.champion.GUID, true)).clash = true;
		((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p2.champion.GUID, true)).clash = true;
		// Both champions are set to the lower of the two hp values; for example, 12 and 7 leave
		// both at 7.
		int minHpLeft = Mathf.Min(DuelManager.init.p1.champion.hpCurrent, DuelManager.init.p2.champion.hpCurrent);
		((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p1.champion.GUID, true)).UpdateChampionLife(minHpLeft);
		((Champion)GeneralUnit.GetGeneralUnit(DuelManager.init.p2.champion.GUID, true)).UpdateChampionLife(minHpLeft);
	}

	public void AnimateBoardBuildup()
	{
	}

	void OnDSConnectionStateChanged(TCP_CONNECTION_STATE state)
	{
		switch (state)
		{
			// These three states fall through to the same disconnect handling.
			case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
			case TCP_CONNECTION_STATE.DISCONNECTED:
			case TCP_CONNECTION_STATE.SEND_ERROR:
				// The flag is set at once, while the popup check is deferred through
				// ScheduleCallback.
				DuelManager.gotDisconnect = true;
				LIVE_TCP_Connection_DS.instance.ScheduleCallback( () =>
				{
					Debug.Log("Disconnected");
					StartCoroutine(WaitForPendingActionsOnDisconnect());
				});
				break;
			default:
				break;
		}
	}

	private System.Collections.IEnumerator WaitForPendingActionsOnDisconnect()
	{
		// Wait for pending disconnection actions of currently off 
		// rpc actions
		while(DuelManager.actions.Count > 0)
		{
			yield return null;
		}
		// Check if currently there's not an ending of the match
		// in case it doesn't the player got a real disconnect
		if (!DuelManager.matchEnded)
		{
			Debug.LogError("REAL DISCONNECT");
			InfoManager.ClosePopUpFromExtern();
			InfoManager.ShowInfo(Localization.Get("DUEL_DISCONNECTED_BODY"), Localization.Get("DUEL_DISCONNECTED_HEADER"), OnResume);
		}
	}

	public void OnResume()
	{
		// Changes the game menu state to DUEL again.
		BaseManager<GAMEMENUSTATE>.ChangeStateTo (GAMEMENUSTATE.DUEL);
	}
}
