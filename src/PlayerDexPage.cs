/*
 * Shows the player's own page with two tabs, friends and profile, built from the player data held
 * locally in RPC_LS_ClientDatabaseInit. Init subscribes to three server RPC events, asks the
 * server for a friend list update and then opens the friends tab, which in turn requests the
 * inbox. The replies arrive in OnFriendlistUpdate and OnInboxUpdate, which write into the shared
 * player data and refresh the views or the inbox badge. CleanUp removes the same three handlers.
 * The badge appears when the received inbox timestamp differs from the one stored in
 * ObscuredPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Advertisements;

public class PlayerDexPage : BaseMenuPage<PlayerDexPage>, IPage
{     
    [SerializeField]
    private CurrencyViewController _currencyController;

    [SerializeField]
    private InventoryView _inventoryView;

    [SerializeField]
    private ProfileView _profilView;

    [SerializeField]
    private NotificationView _notificationView;

    [SerializeField]
    private RectTransform _listTransform;

    [SerializeField]
    private ToggleButton _friendsButton;

    [SerializeField]
    private ToggleButton _profileButton;

    [SerializeField]
    private FriendListView _friendListView;

    [SerializeField]
    private Image _newInboxItemsIcon;

    [SerializeField]
    private Text _inboxCount;

    private bool _currentLeaderBoardActive = true;

    protected override void Init()
    {
        previousPage = new PreviousPageValues("gamemenu.core", "RadarPage");
		// Every handler added here is removed in CleanUp, and the two lists must stay paired so a
		// closed page stops receiving these RPCs.
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRPCReceive;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Friendlist_Update>(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_UPDATE).GenericRPCEvent += OnFriendlistUpdate;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent += OnInboxUpdate;

        // The friend list update is requested only after the handlers are attached, so a reply
        // cannot arrive before OnFriendlistUpdate is subscribed.
        RPC_PS_Friendlist_Action rpc = new RPC_PS_Friendlist_Action(RPC_FRIENDLIST_ACTION_TYPE.UPDATE, 0);
        LIVE_TCP_Connection_PS.instance.SendToPS(rpc, false);

        MainMenuHolder.Instance.ActivateButtons(true);
        MainMenuHolder.Instance.SetHolderActive(true);

        // This does nothing if the friends toggle already reports selected, and in that case no
        // inbox request is sent.
        OnFriendsButtonClicked();
    }

	void OnRPCReceive(RPC_Received_State rpc)
	{
		// Shows a dialog for the three friend-code errors, all under the same header key; every
		// other receive state is ignored here.
		switch(rpc.receive_state)
		{
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_PLAYER_FOUND_FOR_FRIEND_CODE:
				InfoManager.ShowInfo(Localization.Get("MESSAGE_FRIENDLIST_ERROR_NO_PLAYER_FOUND_BODY"), Localization.Get("ASSETBUNDLE_DOWNLOAD_ERROR_HEADER"), null);
				break;

			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_ALREADY_FRIENDS:
				InfoManager.ShowInfo(Localization.Get("MESSAGE_FRIENDLIST_ERROR_ALREADY_FRIENDS_BODY"), Localization.Get("ASSETBUNDLE_DOWNLOAD_ERROR_HEADER"), null);
				break;
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ALLOWED_TO_FRIEND_YOURSELF:
				InfoManager.ShowInfo(Localization.Get("MESSAGE_FRIENDLIST_ERROR_NOT_ALLOWED_TO_FRIEND_YOURSELF_BODY"), Localization.Get("ASSETBUNDLE_DOWNLOAD_ERROR_HEADER"), null);
				break;
		}
	}

    public void Rebuild()
    {
        // Forces an immediate layout pass on the list container, so callers that changed its
        // children get updated sizes within the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_listTransform);
    }

    protected override void CleanUp()
    {
        base.CleanUp();
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRPCReceive;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Friendlist_Update>(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_UPDATE).GenericRPCEvent -= OnFriendlistUpdate;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent -= OnInboxUpdate;
    }

    private void UpdateInventoryView(bool showAll)
    {
        // showAll is passed through to InventoryView.Init; the profile tab passes false and
        // OnShowMoreInventoryItems passes true.
        _inventoryView.Init(RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency, showAll);
    }

    public void OnShowMoreMessages()
    {
        UpdateNotificationView(true);
    }
    /// <summary>
    /// Rebuilds the notification list after a message is deleted, keeping whichever showAll mode
    /// the caller passes.
    /// </summary>
    public void RebuildDueDeletedMessage(bool showAll)
    {
        UpdateNotificationView(showAll);
    }
    public void OnShowMoreInventoryItems()
    {
        UpdateInventoryView(true);
    }

    private void UpdateCurrencyController()
    {
        // Pushes the current amounts of currency ids 1 and 2 into the currency display; both tabs
        // call this when they open.
        _currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
        _currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);
    }

    private void UpdateProfilView()
    {
        _profilView.Init(RPC_LS_ClientDatabaseInit.instance.playerData);
    }
    private void UpdateNotificationView(bool showAll)
    {
        _notificationView.Init(RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mInboxItems, showAll);
    }

    public void OnProfileButtonClicked()
    {
        // Only acts when the profile tab isn't already selected, so repeated clicks don't reload
        // the profile, currency or inventory. The two toggles and their views are kept mutually
        // exclusive.
        if (!_profileButton.IsSelected)
        {
            _profileButton.IsSelected = true;
            _friendsButton.IsSelected = false;
            _profilView.gameObject.SetActive(true);
            _friendListView.gameObject.SetActive(false);

            UpdateProfilView();
            UpdateCurrencyController();
            UpdateInventoryView(false);
        }
    }

    public void OnFriendsButtonClicked()
    {
        if (!_friendsButton.IsSelected)
        {
            _friendsButton.IsSelected = true;
            _profileButton.IsSelected = false;
            _friendListView.gameObject.SetActive(true);
            _profilView.gameObject.SetActive(false);

            // The inbox response comes back through OnInboxUpdate, which sets the badge.
            RPC_PS_Inbox_Get getInbox = new RPC_PS_Inbox_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
            LIVE_TCP_Connection_PS.instance.SendToPS(getInbox, false);

            UpdateCurrencyController();
            _friendListView.Init();
        }
    }

    private void OnFriendlistUpdate(RPC_PS_Friendlist_Update rpc)
    {
        // Applies a server friend list change to the local friend list and then rebuilds the
        // friends view from it. Action types other than ADD, REMOVE and SEND_GIFT, such as UPDATE,
        // change nothing.
        switch (rpc.prevActionType)
        {
            case RPC_FRIENDLIST_ACTION_TYPE.ADD:
            {
                RPC_DATA_Friend newFriend = rpc.mFriend;
                // ADD appends rpc.mFriend as received.
                RPC_LS_ClientDatabaseInit.instance.playerData.mFriendlist.mData.Add(newFriend);
                _friendListView.Init();
                break;
            }

            case RPC_FRIENDLIST_ACTION_TYPE.REMOVE:
            {
                RPC_LS_ClientDatabaseInit.instance.playerData.mFriendlist.RemoveFriend(rpc.mFriend);
                _friendListView.Init();
                break;
            }

            case RPC_FRIENDLIST_ACTION_TYPE.SEND_GIFT:
            {
                RPC_LS_ClientDatabaseInit.instance.playerData.mFriendlist.SetTimeStampOfFriendGift(rpc.mFriend);
                _friendListView.Init();
                break;
            }
        }
    }

    private void OnInboxUpdate(RPC_PS_Inbox_Respond value)
    {
        // Only the timestamp and the unread count are copied; the stored inbox items are not
        // replaced here.
        RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTimestampInboxFrom = value.mInbox.mTimestampInboxFrom;
        RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTotalCountUnreaded = value.mInbox.mTotalCountUnreaded;
        _newInboxItemsIcon.gameObject.SetActive(NewItemsInInbox());
    }

    private bool NewItemsInInbox()
    {
        // The badge shows when the received timestamp differs from the stored one and the unread
        // count is non-zero. Its width follows the count's range: 7 gives 128x128, 42 gives
        // 140x128, and 150 gives 175x128 and also widens the count text to 120x64.
        uint newItemTimestamp = RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTimestampInboxFrom;
        uint lastMenuOpenTimestamp = ObscuredPrefs.GetUInt("mTimestampInboxFrom");
        int numInboxItemsMenuOpen = ObscuredPrefs.GetInt("mTotalCountUnreaded");
        int numInboxItemsLoggedIn = RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTotalCountUnreaded;

        // num is the absolute count, used for the zero test and the label. The size ranges below
        // test the signed value, so -12 is labelled 12 but sized as under 10.
        int num = Mathf.Abs(numInboxItemsLoggedIn);
        if (newItemTimestamp != lastMenuOpenTimestamp && (num > 0))
        {
            var rt = _newInboxItemsIcon.GetComponent<RectTransform>();

            if (numInboxItemsLoggedIn < 10)
            {
                rt.sizeDelta = new Vector2(128, 128);
            }

            if (numInboxItemsLoggedIn >= 10 && numInboxItemsLoggedIn < 100)
            {
                rt.sizeDelta = new Vector2(140, 128);
            }

            if (numInboxItemsLoggedIn >= 100)
            {
                rt.sizeDelta = new Vector2(175, 128);
                _inboxCount.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 64);
            }

            _inboxCount.text = num.ToString();
            return true;
        }
        return false;
    }
}
