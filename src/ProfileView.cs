/*
 * Fills the profile's XP and stats subviews from player data, then requests the player's inbox.
 * When the reply arrives, it stores the inbox and refreshes the notification view. Init subscribes
 * the reply handler, and OnDisable and OnDestroy remove it so a hidden or destroyed view stops
 * handling replies.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileView : MonoBehaviour {
	[SerializeField]
	private PlayerDexXpView	_playerDexXpView;
	[SerializeField]
	private StatsView 		_playerDexStatsView;
	[SerializeField]
	private NotificationView _notificationView;

	public void Init(RPC_Data_PlayerData playerData) {
		_playerDexXpView.Init(playerData.mPlayername, playerData.mXP);
		_playerDexStatsView.Init(playerData.mWins, playerData.mMaxElo, playerData.mMinigames);

		// Removing the handler before adding it keeps a single subscription when Init runs more
		// than once.
		NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent -= OnInboxUpdate;
		NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent += OnInboxUpdate;

		RPC_PS_Inbox_Get send = new RPC_PS_Inbox_Get (RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
		LIVE_TCP_Connection_PS.instance.SendToPS(send, false);
	}

	void OnDisable() 
	{
		NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent -= OnInboxUpdate;
	}

	void OnDestroy() 
	{
		NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent -= OnInboxUpdate;
	}

	private void OnInboxUpdate(RPC_PS_Inbox_Respond value) 
	{
		Debug.LogWarningFormat("<b><color=red>OnInboxUpdate</color></b> \n");
		// The reply's items replace the cached inbox. Its timestamp and unread count are saved to
		// prefs before the view is rebuilt from that cache.
		RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mInboxItems = value.mInbox.mInboxItems;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetUInt("mTimestampInboxFrom", value.mInbox.mTimestampInboxFrom);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("mTotalCountUnreaded", value.mInbox.mTotalCountUnreaded);
		_notificationView.Init(RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mInboxItems, false);
	}
}
