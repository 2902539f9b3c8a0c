/*
 * Keeps one persistent main-menu bar across scenes and switches pages from it. Once the login RPC
 * arrives, it listens for button presses, marks the matching button active and asks the state
 * manager for that page. Before the change it closes the live WS connection and, for most pages,
 * requests the inbox. The inbox reply is copied into the player data and compared with a locally
 * saved timestamp to decide whether to show the unread badge. Other screens call SetHolderActive
 * to slide the bar out and back.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;



public class MainMenuHolder : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake. Later copies destroy themselves.
    /// </summary>
    public static MainMenuHolder Instance;
    [SerializeField]
    private RectTransform _lineObject;
    [SerializeField]
    private RectTransform _buttonsObject;
    [SerializeField]
    private RectTransform _overlay;
    [SerializeField]
    private GameObject _mainMenuGameObject;
    [SerializeField]
    private Image _newInboxItemsIcon;

    [SerializeField]
    private Text _inboxCount;

    [SerializeField]
    private List<NewMainMenuButton> _mainMenuButtons = new List<NewMainMenuButton>();

    private void Awake()
    {
		if (Instance == null) {
			Instance = this;
		} else {
			// A duplicate returns before subscribing, so only the surviving instance handles the
			// RPCs.
			Destroy (gameObject);
			return;
		}

		DontDestroyOnLoad (gameObject);


		NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit> (FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += OnPlayerLogin;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent += OnInboxUpdate;
    }

    private void OnDestroy()
    {
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnPlayerLogin;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Inbox_Respond>(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND).GenericRPCEvent -= OnInboxUpdate;
        NewMainMenuButton.EventOnMainMenuButton -= OnMainMenuButtonSelected;
    }

    private void OnPlayerLogin(RPC_LS_ClientDatabaseInit rpc)
    {
        // Removing the handler before adding it keeps exactly one subscription, even when the
        // login RPC arrives more than once.
        NewMainMenuButton.EventOnMainMenuButton -= OnMainMenuButtonSelected;
        NewMainMenuButton.EventOnMainMenuButton += OnMainMenuButtonSelected;
        // Login only marks the GAME button active. It does not open a page.
        SetActiveStates(MAINMENUSTATE.GAME);
    }

    private void OnMainMenuButtonSelected(MAINMENUSTATE target)
    {
        ChangeState(target);
    }

    public void ChangeState(MAINMENUSTATE target)
    {
        SetActiveStates(target);
        OpenPage(target);
    }

    private void SetActiveStates(MAINMENUSTATE target)
    {

        NewMainMenuButton matchingButton = GetButtonByState(target);

        // If the target's button is already active, every button keeps its current state.
        if (matchingButton.IsActive)
        {
            return;
        }
        foreach (var button in _mainMenuButtons)
        {
            // Exactly the buttons whose TargetPage equals the target become active, and all others
            // are cleared.
            button.IsActive = button.TargetPage == target;
        }
    }

    public void ActivateGlowOnButtonByTargetState(MAINMENUSTATE target, bool value)
    {
        // NONE has no button, so nothing glows and nothing is saved.
        if (target == MAINMENUSTATE.NONE)
        {
            return;
        }

        NewMainMenuButton matchingButton = GetButtonByState(target);

        matchingButton.ActivateGlow(value);

        if (value)
        {
            // The glow flag is saved under the state's enum name: 1 when on, -1 when off.
            ObscuredPrefs.SetInt(target.ToString(), 1);
        }
        else
        {
            ObscuredPrefs.SetInt(target.ToString(), -1);
        }
    }

    private void OpenPage(MAINMENUSTATE target)
    {

        // Buttons become non-interactable for every target, including targets with no page handled
        // below, such as SUPPORT or GUILDS. ActivateButtons(true) is needed before they can be
        // used again.
        ActivateButtons(false);
        switch (target)
        {
            case MAINMENUSTATE.NONE:
                break;
            case MAINMENUSTATE.GAME:
                GoToRadar();
                break;

            case MAINMENUSTATE.CRAFTING:
                GoToCrafting();
                break;

            case MAINMENUSTATE.SUPPORT:
                break;

            case MAINMENUSTATE.SHOP:
                GoToShop();
                break;

            case MAINMENUSTATE.GUILDS:
                break;

            case MAINMENUSTATE.REWARDS:
                break;

            case MAINMENUSTATE.PLAYER_DEX:
                GoToPlayerDex();
                break;

            case MAINMENUSTATE.DUEL:
                GoToDuel();
                break;

            default:
                break;
        }
    }

    public void ActivateButtons(bool value)
    {
        foreach (NewMainMenuButton button in _mainMenuButtons)
        {
            button.Interactable = value;
        }
    }

    public void GoToShop()
    {
        // Asks the server for the inbox. The reply comes back through OnInboxUpdate.
        InboxGet();
        // Each of these GoTo methods closes the live WS connection before changing state.
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.SHOP);
    }

    public void GoToCrafting()
    {
        InboxGet();
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.CRAFTING);
    }

    public void GoToRadar()
    {
        InboxGet();
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.GAME);
    }

    public void GoToPlayerDex()
    {
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.PLAYER_DEX);
    }

    private void InboxGet()
    {
        // Needs login data: RPC_LS_ClientDatabaseInit.instance must already hold the player's ID.
        RPC_PS_Inbox_Get r = new RPC_PS_Inbox_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
        LIVE_TCP_Connection_PS.instance.SendToPS(r, false);
    }

    public void GoToDuel()
    {
        LIVE_TCP_Connection_WS.instance.CloseConnection();

        // The game menu state switches to DUEL before the main menu state does.
        BaseManager<GAMEMENUSTATE>.ChangeStateTo(GAMEMENUSTATE.DUEL);
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.DUEL);
    }

    public void SetHolderActive(bool value)
    {
        if (value)
        {
            // The shown positions match MainMenu.OnEnable. The hidden positions drop the buttons
            // and overlay by 368 and move the line to -184.
            _lineObject.anchoredPosition = new Vector2(0, 184);
            _buttonsObject.anchoredPosition = new Vector2(0, 0);
            _overlay.anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            _lineObject.anchoredPosition = new Vector2(0, -184);
            _buttonsObject.anchoredPosition = new Vector2(0, -368);
            _overlay.anchoredPosition = new Vector2(0, -368);
            // Hiding also deactivates the overlay, but showing does not reactivate it.
            // ActiveOverlay(true) does that.
            ActiveOverlay(false);
        }
    }

    public void ActiveOverlay(bool value)
    {
        _overlay.gameObject.SetActive(value);
    }

    private NewMainMenuButton GetButtonByState(MAINMENUSTATE state)
    {
        foreach (var button in _mainMenuButtons)
        {
            if (button.TargetPage == state)
            {
                return button;
            }
        }
        // Returns null when no button targets the state.
        return null;
    }

    private void OnInboxUpdate(RPC_PS_Inbox_Respond value)
    {
        // The reply is stored in the player data first, because NewItemsInInbox reads it from
        // there.
        RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTimestampInboxFrom = value.mInbox.mTimestampInboxFrom;
        RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTotalCountUnreaded = value.mInbox.mTotalCountUnreaded;

        _newInboxItemsIcon.gameObject.SetActive(NewItemsInInbox());
    }

    private bool NewItemsInInbox()
    {
        // timestampStored holds the server value just copied into the player data. timestampNew is
        // the value saved in ObscuredPrefs.
        uint timestampStored = RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTimestampInboxFrom;
        uint timestampNew = ObscuredPrefs.GetUInt("mTimestampInboxFrom");

        int countUnreadedStored = ObscuredPrefs.GetInt("mTotalCountUnreaded");
        int countUnreadedNew = RPC_LS_ClientDatabaseInit.instance.playerData.inbox.mTotalCountUnreaded;
        int countUnreadedNewAbs = Math.Abs(countUnreadedNew);

        // The badge shows only when the two timestamps differ and the unread count is non-zero. A
        // negative count is judged by its absolute value.
        if (timestampStored != timestampNew && countUnreadedNewAbs > 0)
        {
            RectTransform badge = _newInboxItemsIcon.GetComponent<RectTransform>();
            // Badge width grows with the digit count. For example, 7 unread gives 128 and 42 gives
            // 140. 150 gives 175 and also widens the count text to 120.
            if (countUnreadedNew < 10)
            {
                badge.sizeDelta = new Vector2(128, 128);
            }
            else if (countUnreadedNew < 100)
            {
                badge.sizeDelta = new Vector2(140, 128);
            }
            else
            {
                badge.sizeDelta = new Vector2(175, 128);
                _inboxCount.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 64);
            }

            _inboxCount.text = countUnreadedNewAbs.ToString();
            return true;
        }

        return false;
    }
}
