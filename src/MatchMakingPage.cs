/*
 * Drives the matchmaking screen from showing the local player's banner to starting a duel. Init
 * subscribes handlers for duel-server connection state, the duel loop-init packet, end of match,
 * and the banner and versus animations, then starts loading sprites so the player's banner fills
 * from the stored connect response. Static handlers keep the player, opponent and duel-server
 * connection data in static fields, so that data can arrive before or after the page exists. The
 * opponent's detection animation fills the opponent banner, and the end of the versus animation
 * sends the connect request to the duel server. The duel starts once both the loop-init packet and
 * the opponent text animation plus a three-second wait are done, in either order, and CleanUp
 * clears the static data and removes handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

/// <summary>
/// Singleton page: the static handlers reach the live page through
/// SingletonMonobehaviour&lt;MatchMakingPage&gt;.Instance.
/// </summary>
public class MatchMakingPage : BaseMenuPage<MatchMakingPage>, IPage
{
    #region UIItems
    [SerializeField]
    private MatchMakingPlayerBanner _playerBanner;
    [SerializeField]
    private GameObject _playerBackgroundHolder;
    [SerializeField]
    private Image _playerBackground;
    [SerializeField]
    private MatchMakingPlayerBanner _opponentBanner;
    [SerializeField]
    private GameObject _opponentBackgroundHolder;
    [SerializeField]
    private Image _opponentBackground;
    [SerializeField]
    private MM_Versus _versusHolder;
    [SerializeField]
    private RectTransform _closeButtonTransform;
    #endregion

    #region Variables
    //Opponent RPC data
    private static RPC_MMS_Client_Connect_Response _rpcOpponent;
    //data about the serverconnection
    private static RPC_MMS_ConnectionData_DS _rpcConnectionData;
    //playerdata
    private static RPC_MMS_Client_Connect_Response _rpcPlayer = null;
    //rpc before opponenttext is ready
    private RPC_DS_Loop_Init _loopInitRPC;
    //no event has been setted yet
    private bool _isEventSetted = false;
    //click on back is true
    private bool _backToDeckSelection = false;
    //deck icons
    private SpriteHolder _deckIcons;

    /// <summary>
    /// Used as the page's end animation only when the user leaves through BackToDeckSelection.
    /// </summary>
    [SerializeField]
    private AnimationClip _closeAnimation;
    #endregion

    //return if back is clickable
    public override bool allowBackToPreviousPage
    {
        // Back is only allowed while the close button is shown and clickable.
        get
        {
            // Detecting an opponent makes this button non-interactable, so back navigation is
            // refused from then on.
            return _closeButtonTransform.gameObject.activeSelf && _closeButtonTransform.GetComponent<Button>().interactable;
        }
    }

    #region collecting data
    //init the var´s
    protected override void Init()
    {
        // Back navigation is described by the bundle name deckselection.core and the page name
        // DeckSelectionPage.
        previousPage = new PreviousPageValues("deckselection.core", "DeckSelectionPage");
        // Starts the sprite and player-banner loading chain and, if duel-server data has already
        // arrived, the versus animations; this runs before the handlers below are subscribed.
        InitCreatureDetailSprites();
        MainMenuHolder.Instance.SetHolderActive(false);
        // Reset so each entry starts with the disconnect popup enabled, since a true value makes
        // OnDSConnectionStateChanged ignore every state change.
        _backToDeckSelection = false;
        AudioManager.PlayAudio(BGMFILES.MATCHMAKINGTHEME, 1f);
        //if connection to dspage closed -> go back to start
        LIVE_TCP_Connection_DS.instance.eventConnectionState += OnDSConnectionStateChanged;
        //getting loopinit packet from dspage and ready to fight
        NetworkResponseManager.GetRPCEvent<RPC_DS_Loop_Init>(FL_RPCTYPE.FL_RPCTYPE_DS_LOOP_INIT).GenericRPCEvent += OnDuelInit;
        //End of match -> go to end of match page
        DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent += EndOfMatchPage.OnGettingEndOfMatch;
        //animation ready -> set userdata
        _opponentBanner.EventDetectionAnimationReady += OnOpponentAnimationReady;
        //animation ready -> close page
        _versusHolder.EventAnimationReady += SingletonMonobehaviour<MatchMakingPage>.Instance.OnVersusReady;
    }

    //early in time for rebuild layout
    private void Start()
    {
        // Forces the close button's layout to be computed immediately instead of waiting for the
        // normal layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);
    }
    #endregion

    #region clickevents
    public void BackToDeckSelection()
    {
        // Set before LoadPreviousPage so the page leaves with the close animation.
        this.endAnimation = _closeAnimation;
        AudioManager.PlayAudio(BGMFILES.MAINTHEME, 1f);
        this.LoadPreviousPage();
    }

    /// <summary>
    /// Order matters: the flag is set before the connections close, because closing the duel-server
    /// connection can report DISCONNECTED, and OnDSConnectionStateChanged would otherwise show the
    /// disconnect popup.
    /// </summary>
    protected override void OnLoadPreviousPage()
    {
        //dont go back because sending connectiontoserver when are closing
        _backToDeckSelection = true;
        //stop listening to end of match
        DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent -= EndOfMatchPage.OnGettingEndOfMatch;
        //close the matchmaking connection
        LIVE_TCP_Connection_MMS.instance.CloseConnection();
        //close the duel server connection
        LIVE_TCP_Connection_DS.instance.CloseConnection();
        base.OnLoadPreviousPage();
    }

    /// <summary>
    /// clean up
    /// </summary>
    protected override void CleanUp()
    {
        // The static RPC fields outlive the page instance, so they are cleared here; otherwise a
        // later visit could reuse the previous match's data, for example InitCreatureDetailSprites
        // would start the versus animation at once.
        _rpcConnectionData = null;
        _rpcPlayer = null;
        _rpcOpponent = null;
        //remove void upon animation ready
        _versusHolder.EventAnimationReady -= OnVersusReady;
        //remove listener for connection state of dspage
        LIVE_TCP_Connection_DS.instance.eventConnectionState -= OnDSConnectionStateChanged;
        //remove event for player userdata
        NetworkResponseManager.GetRPCEvent<RPC_MMS_Client_Connect_Response>(FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT_RESPONSE).GenericRPCEvent -= OnGettingPlayerMatchMakingInit;
        //remove eventhandler for packet from dspage
        NetworkResponseManager.GetRPCEvent<RPC_DS_Loop_Init>(FL_RPCTYPE.FL_RPCTYPE_DS_LOOP_INIT).GenericRPCEvent -= OnDuelInit;
        //remove event for dsconnectiondata
        NetworkResponseManager.GetRPCEvent<RPC_MMS_ConnectionData_DS>(FL_RPCTYPE.FL_RPCTYPE_MMS_CONNECTIONDATA_DS).GenericRPCEvent -= ReceiveConnectionDataForDuel;
    }
    #endregion

    #region PlayerDataInit
    /// <summary>
    /// The sprite chain runs as a coroutine, so the versus check below happens before any sprite
    /// has loaded.
    /// </summary>
    private void InitCreatureDetailSprites()
    {
        StartCoroutine(this.InitSprites());
        //versus holder active and starting animation
        if (_rpcConnectionData != null && !this._isEventSetted)
        {
            this._isEventSetted = true;
            StartCoroutine(SingletonMonobehaviour<MatchMakingPage>.Instance._versusHolder.AnimateText());
            StartCoroutine(SingletonMonobehaviour<MatchMakingPage>.Instance._versusHolder.AnimateSwords());
        }
    }
    private IEnumerator InitSprites()
    {
        // The yield waits for the download coroutine to finish, so _deckIcons is assigned before
        // SetPlayerData, which reads it, starts.
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CraftingSliderIcons", delegate (GameObject result)
        {
            this._deckIcons = result.GetComponent<SpriteHolder>();
        }, true));
        yield return null;
        //start setting playerdata
        StartCoroutine(this.SetPlayerData());
    }



    private IEnumerator SetPlayerData()
    {

        // Requires _rpcPlayer, stored by OnGettingPlayerMatchMakingInit, to be non-null by now.
        // The set champion's color picks the background; an idSetColor of 4 loads the resource
        // FL_Background_4.
        int backgroundId = (int)RPC_LS_ClientDatabaseInit.instance.getChampion((int)_rpcPlayer.setID).idSetColor;
        _playerBackground.sprite = Resources.Load<Sprite>("FL_Background_" + backgroundId.ToString());
        _playerBackgroundHolder.SetActive(true);
        _playerBanner.PlayerName = _rpcPlayer.playerName;
        _playerBanner.EloIconType = _rpcPlayer.mHightlight;
        // Localization key built from the numeric set id, so set 2 gives SetNameLong2.
        _playerBanner.SetName = Localization.Get("SetNameLong" + (int)_rpcPlayer.setID);
        _playerBanner.EloValue = _rpcPlayer.mElo;
        _playerBanner.SetIcon = this._deckIcons.GetSpriteWithID((int)_rpcPlayer.setID);
        _playerBanner.Level = _rpcPlayer.level;
        _playerBanner.LevelBadge = SingletonMonobehaviour<XpManager>.Instance.GetBadgeSpriteForLevel(_rpcPlayer.level, IMAGE_SIZE.BIG);
        // The set's champion creature decides which asset bundle and prefab hold the champion
        // sprite.
        int creatureID = RPC_LS_ClientDatabaseInit.instance.getChampion((int)_rpcPlayer.setID).id;
        string assetBundleName = RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(creatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true);
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(assetBundleName, RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(creatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true), delegate (GameObject result)
       {
           // The prefab's SpriteHolder is looked up with the same creatureID; this banner's
           // coroutines start with false inside the callback, while the opponent banner's start
           // with true afterwards.
           _playerBanner.championSprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(creatureID);
           _playerBanner.StartCoroutines(false);
       }, false));
        yield return null;
        // Registers the champion bundle by name on the page's unload list.
        AddAssetbundleToUnloadList(assetBundleName);
        _playerBanner.Rebuild();
        yield break;
    }
    #endregion

    //get playerdata
    public static void OnGettingPlayerMatchMakingInit(RPC_MMS_Client_Connect_Response rpc)
    {
        //check if rpc is from opponent
        if (RPC_LS_ClientDatabaseInit.instance.playerData.playerId != rpc.idPlayer)
        {
            //set userdata of opponent
            _rpcOpponent = rpc;
            // Responses whose idPlayer differs from the local player id count as the opponent;
            // this branch uses the page instance without a check, so it requires a live page.
            // Disabling the close button also makes allowBackToPreviousPage false.
            SingletonMonobehaviour<MatchMakingPage>.Instance._opponentBanner.isDetected = true;
            SingletonMonobehaviour<MatchMakingPage>.Instance._closeButtonTransform.GetComponent<Button>().interactable = false;
        }
        else
        {
            //set userdata of player
            _rpcPlayer = rpc;
            // The local player's own response switches the duel menu state to MATCH_MAKING;
            // SetPlayerData and OnDuelInit read this stored response later.
            BaseManager<DUEL_MENU_STATE>.ChangeStateTo(DUEL_MENU_STATE.MATCH_MAKING);
        }
    }

    #region opponentSearch&found
    /// <summary>
    /// Set by WaitAMoment when the opponent text animation ends before the loop-init packet, so
    /// OnDuelInit then starts the duel itself.
    /// </summary>
    bool _opponentTextAnimationReady;

    /// <summary>
    /// opponent animation is ready and set userdata
    /// </summary>
    private void OnOpponentAnimationReady()
    {
        //remove EventListener from opponentuserdata and animaiton ready
        _opponentBanner.EventDetectionAnimationReady -= OnOpponentAnimationReady;
        //add EventListener to opponenttext and close page if animation ready
        _opponentBanner.EventTextAnimationReady += OnOpponentTextAnimationReady;
        // The detection handler removed above makes this one-shot, so the opponent banner is
        // filled once per subscription.
        StartCoroutine(SetOpponentData());
    }

    private IEnumerator SetOpponentData()
    {
        _opponentBanner.PlayerName = _rpcOpponent.playerName;
        _opponentBanner.EloIconType = _rpcOpponent.mHightlight;
        // The background comes from setID even for custom decks.
        int backgroundId = (int)RPC_LS_ClientDatabaseInit.instance.getChampion((int)_rpcOpponent.setID).idSetColor;
        _opponentBackground.sprite = Resources.Load<Sprite>("FL_Background_" + backgroundId.ToString());
        _opponentBackgroundHolder.SetActive(true);
        int creatureID = 0;
        // Custom decks bring their own name and champion id and get no set icon; other decks use
        // the set's localized name, an icon from _deckIcons, and the set's champion.
        if (_rpcOpponent.deckType == DECK_TYPE.CUSTOM)
        {
            _opponentBanner.SetName = _rpcOpponent.customDeckName;
            _opponentBanner.EloValue = _rpcOpponent.mElo;
            creatureID = _rpcOpponent.customDeckChampionId;
        }
        else
        {
            _opponentBanner.SetName = Localization.Get("SetNameLong" + (int)_rpcOpponent.setID);
            _opponentBanner.EloValue = _rpcOpponent.mElo;
            _opponentBanner.SetIcon = this._deckIcons.GetSpriteWithID((int)_rpcOpponent.setID);
            creatureID = RPC_LS_ClientDatabaseInit.instance.getChampion((int)_rpcOpponent.setID).id;
        }
        _opponentBanner.Level = _rpcOpponent.level;
        _opponentBanner.LevelBadge = SingletonMonobehaviour<XpManager>.Instance.GetBadgeSpriteForLevel(_rpcOpponent.level, IMAGE_SIZE.BIG);
        string assetBundleName = RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(creatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true);
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(assetBundleName, RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(creatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true), delegate (GameObject result)
        {
            _opponentBanner.championSprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(creatureID);
        }, false));
        // Unlike the player's banner, these coroutines start after the download coroutine has
        // finished.
        _opponentBanner.StartCoroutines(true);
        AddAssetbundleToUnloadList(assetBundleName);
        _opponentBanner.Rebuild();
        yield break;
    }

    //Set data confirmed for start duel
    public static void ReceiveConnectionDataForDuel(RPC_MMS_ConnectionData_DS rpc)
    {
        //its for rematch
        DuelManager.gotDisconnect = false;
        // Static and possibly received before the page exists; the value is kept so
        // InitCreatureDetailSprites can start the versus animation once the page initializes.
        _rpcConnectionData = rpc;
        //if opponentbanner data exists
        if (SingletonMonobehaviour<MatchMakingPage>.Instance && !SingletonMonobehaviour<MatchMakingPage>.Instance._isEventSetted)
        {
            SingletonMonobehaviour<MatchMakingPage>.Instance._isEventSetted = true;
            //versus holder active and starting animation
            SingletonMonobehaviour<MatchMakingPage>.Instance.StartCoroutine(SingletonMonobehaviour<MatchMakingPage>.Instance._versusHolder.AnimateText());
            SingletonMonobehaviour<MatchMakingPage>.Instance.StartCoroutine(SingletonMonobehaviour<MatchMakingPage>.Instance._versusHolder.AnimateSwords());
            // The versus sound plays only on this path, not when InitCreatureDetailSprites starts
            // the animations.
            AudioManager.PlayAudio(SFXFILES.MATCHMAKINGVERSUS, false);
        }
    }

    /// <summary>
    /// opponent text animation is complete
    /// </summary>
    private void OnOpponentTextAnimationReady()
    {
        // Removes itself first so the wait and duel start happen once per subscription.
        _opponentBanner.EventTextAnimationReady -= OnOpponentTextAnimationReady;
        StartCoroutine(WaitAMoment());
    }


    private IEnumerator WaitAMoment()
    {
        // Fixed three-second pause after the opponent text finishes before the duel may start.
        yield return new WaitForSeconds(3f);
        //if loop init received start duel
        if (_loopInitRPC != null)
        {
            DuelManager.DuelInit(_loopInitRPC);
            HandleTutorialGlowButton();
        }
        else
        {
            //wait until event that capsuled rpc is received
            _opponentTextAnimationReady = true;
        }
    }


    /// <summary>
    /// animation completed send connectionrequest to ds
    /// </summary>
    private void OnVersusReady()
    {
        //dont need them any more
        LIVE_TCP_Connection_MMS.instance.CloseConnection();
        // The duel-server address comes from the stored connection data; the versus animation only
        // starts when _rpcConnectionData is set, which keeps it non-null here.
        LIVE_TCP_Connection_DS.instance.setConnectionData(new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_DUELL, _rpcConnectionData.ip, _rpcConnectionData.port));
        // The connect request carries the local player id, the duel id, DECK_TYPE.FIGHTLINGS and
        // the battle deck id stored in ObscuredPrefs under DeckIdBattle.
        RPC_DS_Client_Connect rpc_DS_Client_Connect = new RPC_DS_Client_Connect(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _rpcConnectionData.idDuel, DECK_TYPE.FIGHTLINGS, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckIdBattle"), (ushort)0, (byte)0);
        LIVE_TCP_Connection_DS.instance.Send(rpc_DS_Client_Connect, false);
    }
    #endregion

    #region duelInitAndGo
    private void OnDuelInit(RPC_DS_Loop_Init rpc)
    {
        AudioManager.PlayAudio(SFXFILES.MATCHMAKINGVERSUSBLENDOUT, false);
        // Stored so WaitAMoment can start the duel if the opponent text animation is still
        // running.
        _loopInitRPC = rpc;
        // Records which set the player fights with; this reads _rpcPlayer, so the player's connect
        // response must have arrived.
        Analytics.CustomEvent("CombatStarted", new Dictionary<string, object>
        {
            {
                "Deck",
                "Deck_" + _rpcPlayer.setID.ToString()
            }
        });
        // The finished sound plays only when the duel starts from this handler rather than from
        // WaitAMoment.
        if (_opponentTextAnimationReady)
        {
            DuelManager.DuelInit(_loopInitRPC);
            HandleTutorialGlowButton();
            AudioManager.PlayAudio(SFXFILES.MATCHMAKINGFINISHED, false);
        }
    }

    private void HandleTutorialGlowButton()
    {
        // Only during the tutorial (InTutorial equal to 1) and when the ObscuredPrefs value keyed
        // by the DUEL state name is 1 is ActivateGlowOnButtonByTargetState called for DUEL with
        // false.
        if (RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 1 && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MAINMENUSTATE.DUEL.ToString()) == 1)
        {
            MainMenuHolder.Instance.ActivateGlowOnButtonByTargetState(MAINMENUSTATE.DUEL, false);
        }
    }
    #endregion

    #region connection
    /// <summary>
    /// listener when a connection status change appear
    /// </summary>
    /// <param name="state"></param>
    private void OnDSConnectionStateChanged(TCP_CONNECTION_STATE state)
    {
        //if backbutton pressed dont go back
        if (_backToDeckSelection)
        {
            return;
        }
        switch (state)
        {
            case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
            case TCP_CONNECTION_STATE.DISCONNECTED:
                // Offline and disconnected states both show the same popup and all other states
                // are ignored; the popup is passed to the connection's ScheduleCallback instead of
                // being shown directly from the state event.
                LIVE_TCP_Connection_DS.instance.ScheduleCallback(delegate
                {
                    //notify player, return to startpage and display popup deck battle
                    InfoManager.ShowInfo(Localization.Get("MATCH_MAKING_DISCONNECTED_BODY"), Localization.Get("MATCH_MAKING_DISCONNECTED_HEADER"), new InfoManager.InfoDelegate(this.OnResume));
                });
                return;
            default:
                return;
        }
    }

    private void OnResume()
    {
        // Confirming the popup switches the game menu to its DUEL state.
        BaseManager<GAMEMENUSTATE>.ChangeStateTo(GAMEMENUSTATE.DUEL);
    }
    #endregion
}
