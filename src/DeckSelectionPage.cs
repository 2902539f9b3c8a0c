/*
 * Lets the player pick one of their complete creature sets as the battle deck, shows their
 * leaderboard and season standing, and starts matchmaking. Init reads the leaderboard and sets
 * from the client database, restores the last chosen set from the ObscuredPrefs key
 * "DeckIdBattle", and subscribes to network and season-timer events. It then starts a coroutine
 * that loads the champion sprites before the first deck is shown. Buttons and horizontal swipes
 * change decks through NextClicked and PrevClicked, which are gated by changePossible.
 * StartMatchMaking stores the chosen set id and sends a connect request; a missing-name reply
 * opens a name popup whose success sends the request again.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeckSelectionPage : BaseMenuPage<DeckSelectionPage>, IPage
{
    /// <summary>
    /// Shows the amounts of currencies 1 and 2; it is hidden when the name popup opens.
    /// </summary>
    [SerializeField]
    private CurrencyViewController _currencyController;
    /// <summary>
    /// Disabled while a matchmaking request is pending; re-enabled after the deck view is set up
    /// and when no duel server is available.
    /// </summary>
    [SerializeField]
    private FightButton _fightButton;

    [SerializeField]
    private EloRewardViews _eloRewardViews;
    [SerializeField]
    private StatsView _leaderBoardStatsView;

    [SerializeField]
    private SelectedDeck _deckSelection;

    [SerializeField]
    private SeasonView _seasonView;
    [SerializeField]
    private SeasonButton _actualSeasonButton;
    [SerializeField]
    private SeasonButton _lastSeasonButton;

    // icons for the decks
    private SpriteHolder _deckIcons;
    /// <summary>
    /// Set by InitializeSlider from an asset bundle and passed to every _deckSelection.Init call,
    /// so it is null until that coroutine has finished.
    /// </summary>
    private SpriteHolder _creatureChampionSprites;

    private bool _init = true;

    /// <summary>
    /// Replaced in Init. When it is empty, InitializeLayout and StartMatchMaking return early.
    /// </summary>
    private List<CraftingSet> _sets = new List<CraftingSet>();
    /// <summary>
    /// Index into _sets; NextClicked and PrevClicked wrap it around at both ends.
    /// </summary>
    private int _currentSetIndex;

    /// <summary>
    /// Static, so it is shared by all pages; GetIngredientToken reads it.
    /// </summary>
    public static CRAFTING_INGREDIENT_TYPE activeCraftingType;
    public static SET_COLOR activeCraftingColor;

    /// <summary>
    /// True while the season view shows the current season and false for the previous one;
    /// UpdateSeasonEnd uses it to choose its text.
    /// </summary>
    private bool _currentLeaderBoardActive = true;
    /// <summary>
    /// The last countdown string from LeaderBoardManager, kept so the text can be rebuilt when
    /// switching back. Until the first event it is null, and concatenation then yields an empty
    /// time.
    /// </summary>
    private string _storedFormattedTime;
    /// <summary>
    /// Start point of a mouse drag or a touch; both swipe paths share it.
    /// </summary>
    private Vector2 firstPressPos;

    private Vector2 secondPressPos;

    private Vector2 currentSwipe;

    /// <summary>
    /// False from the start and after every deck change; only OnEventDeckReady sets it back to
    /// true, so the first swipe waits until a deck has finished loading.
    /// </summary>
    private bool changePossible;

    protected override void Init()
    {
        // Back navigation leads to RadarPage in the gamemenu.core bundle.
        previousPage = new PreviousPageValues("gamemenu.core", "RadarPage");

        MainMenuHolder.Instance.SetHolderActive(true);
        MainMenuHolder.Instance.ActivateButtons(true);

        RPC_DATA_Leaderboard realLeaderBoard = RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard;
        // mBestElo is cast to uint for both views.
        _leaderBoardStatsView.Init(realLeaderBoard.mPosLeaderboardCurrent, realLeaderBoard.mCurrentElo, (uint)realLeaderBoard.mBestElo);
        _eloRewardViews.Init(realLeaderBoard.mRewards, (uint)realLeaderBoard.mBestElo);
        _sets = RPC_LS_ClientDatabaseInit.instance.laborData.GetAllCompleteCreatureSets();

        // Runs before the saved deck is restored and always starts on the current season's list.
        UpdateSeasonView();

        if (!ObscuredPrefs.HasKey("DeckIdBattle"))
        {
            _currentSetIndex = 0;
        }
        else
        {
            // The saved id is compared with every set's id, and the loop does not stop at the
            // first hit. For example, ids [4, 7, 9] with 7 saved give index 1. If no set matches,
            // the index keeps its current value.
            var id = ObscuredPrefs.GetInt("DeckIdBattle");
            for (int i = 0; i < _sets.Count; i++)
            {
                if (_sets[i].setID == id)
                    _currentSetIndex = i;
            }
        }

        subscribe();
        // The client database's leaderboard, the first answer, starts the season countdown as a later update does.
        LeaderBoardManager.UpdateNextSeasonTime();

        // Currency ids 1 and 2 come from the player's currency data.
        _currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
        _currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);

        // Matches the current-season state that UpdateSeasonView has just set.
        _actualSeasonButton.Selected = true;
        // Registered here but removed in unsubscribe, together with the network handlers.
        SelectedDeck.EventDeckReady += OnEventDeckReady;
        // Runs asynchronously, so Init returns before any deck is shown.
        StartCoroutine(InitializeSlider());
    }

    private void OnEventDeckReady()
    {
        // duel deck is now ready for swapping decks
        changePossible = true;
    }

    private void subscribe()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRPCReceive;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Leaderboard_Update>(FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_UPDATE).GenericRPCEvent += OnLeaderBoardUpdate;

        LeaderBoardManager.EventTimeUntilSeasonEndUpdate += UpdateSeasonEnd;
    }

    private void unsubscribe()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRPCReceive;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Leaderboard_Update>(FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_UPDATE).GenericRPCEvent -= OnLeaderBoardUpdate;

        LeaderBoardManager.EventTimeUntilSeasonEndUpdate -= UpdateSeasonEnd;
        SelectedDeck.EventDeckReady -= OnEventDeckReady;
    }
    private void OnLeaderBoardUpdate(RPC_PS_Leaderboard_Update rpc)
    {
        RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard = rpc.mData;

        LeaderBoardManager.UpdateNextSeasonTime();

        _leaderBoardStatsView.Init(rpc.mData.mPosLeaderboardCurrent, rpc.mData.mCurrentElo, (uint)rpc.mData.mBestElo);
        _eloRewardViews.Init(rpc.mData.mRewards, (uint)rpc.mData.mBestElo);

        UpdateSeasonView();
    }

    /// <summary>
    /// Only these two states are handled; every other receive state is ignored.
    /// </summary>
    private void OnRPCReceive(RPC_Received_State rpc)
    {
        switch (rpc.receive_state)
        {
            case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_DS_AVAILABLE:
                InfoManager.ShowInfo(Localization.Get("NO_DUEL_AVAILABLE_ERROR_BODY"), Localization.Get("NO_DUEL_AVAILABLE_ERROR_HEADER"));
                // Re-enables the button that StartMatchMaking disabled, so the player can try
                // again.
                _fightButton.SetActive(true);
                break;

            case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_PLAYERNAME_SET:
                StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("gametutorial.core", "TutorialRegisterPopUp", (GameObject result) =>
                {
                    var obj = result;
                    // Hides the currency bar and the menu holder while the name popup is open.
                    _currencyController.DisableGameObject();
                    MainMenuHolder.Instance.SetHolderActive(false);
                    TutorialNameInput nameInput = GameObject.Instantiate(obj).GetComponent<TutorialNameInput>();
                    // The popup is parented under this page with unit scale and zero position.
                    nameInput.transform.SetParent(transform);
                    nameInput.transform.localScale = Vector3.one;
                    nameInput.transform.localPosition = Vector3.zero;

                    RectTransform rt     = nameInput.GetComponent<RectTransform>();
                    Vector2       offset = Vector2.zero;
                    // Zero offsets make the popup's rect match its anchors inside the page.
                    nameInput.GetComponent<RectTransform>().offsetMax = offset;
                    rt.offsetMin                               = offset;

                    // After a name is entered, OnNameSuccess sends the matchmaking request again.
                    nameInput.OnSuccess(OnNameSuccess);
                }, false));
                break;
        }
    }

    /// <summary>
    /// Waits for the sprite holder before the first layout, so the deck view gets the sprites.
    /// </summary>
    private IEnumerator InitializeSlider()
    {
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("creaturechampionsprites.core", "CreatureChampionSprites", (GameObject result) =>
        {
            _creatureChampionSprites = result.GetComponent<SpriteHolder>();
        }, true));
        // The sprite bundle is added to the page's unload list.
        AddAssetbundleToUnloadList("creaturechampionsprites.core");

        InitializeLayout();

        _fightButton.SetActive(true);
        MainMenuHolder.Instance.SetHolderActive(true);
        MainMenuHolder.Instance.ActivateButtons(true);
    }

    /// <summary>
    /// Example with 3 sets: index 2 becomes 3, which is above 2, so it wraps to 0. The next change
    /// only happens after EventDeckReady fires.
    /// </summary>
    public void NextClicked()
    {
        if (changePossible)
        {
            changePossible = false;
            _currentSetIndex++;
            if (_currentSetIndex > _sets.Count - 1)
            {
                _currentSetIndex = 0;
            }
            InitializeLayout();
        }
    }

    /// <summary>
    /// Example with 3 sets: index 0 becomes -1 and wraps to 2.
    /// </summary>
    public void PrevClicked()
    {
        if (changePossible)
        {
            changePossible = false;
            _currentSetIndex--;
            if (_currentSetIndex < 0)
            {
                _currentSetIndex = _sets.Count - 1;
            }
            InitializeLayout();
        }
    }

    /// <summary>
    /// On desktop, swipes are only tracked while the cursor is over a 2D collider. A raycast with a
    /// zero direction acts as a point test at the cursor.
    /// </summary>
    public void Update()
    {
        if (Application.isMobilePlatform)
        {
            this.SwipeMobile();
        }
        else
        {
            Vector3     rayPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit    = Physics2D.Raycast(rayPos, Vector2.zero);
            if (hit && hit.collider != null)
            {
                this.SwipeEditor();
            }
        }
    }

    /// <summary>
    /// The drag vector is normalized, so its y part is the sine of its angle. A y between -0.5 and
    /// 0.5 means the drag is within 30 degrees of horizontal. For example, a drag of (-100, 20)
    /// normalizes to about (-0.98, 0.20), which counts as a left swipe and calls NextClicked. A
    /// click without movement leaves a zero vector and changes nothing.
    /// </summary>
    private void SwipeEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            //create vector from the two points
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            //normalize the 2d vector
            currentSwipe.Normalize();

            // swipe left
            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                NextClicked();
            }

            // swipe right
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                PrevClicked();
            }
        }
    }

    /// <summary>
    /// Only the first touch is read, and each phase is only recorded while that touch is over a 2D
    /// collider. It uses the same 30-degree horizontal test as SwipeEditor.
    /// </summary>
    private void SwipeMobile()
    {
        if (Input.touches.Length > 0)
        {
            Touch   t = Input.GetTouch(0);
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));
            RaycastHit2D hit    = Physics2D.Raycast(pos, Vector2.zero);
            if (hit && hit.collider)
            {
                if (t.phase == TouchPhase.Began)
                {
                    //save began touch 2d point
                    firstPressPos = new Vector2(t.position.x, t.position.y);
                }

                if (t.phase == TouchPhase.Ended)
                {
                    //save ended touch 2d point
                    secondPressPos = new Vector2(t.position.x, t.position.y);

                    //create vector from the two points
                    currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                    //normalize the 2d vector
                    currentSwipe.Normalize();

                    // swipe left
                    if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        NextClicked();
                    }

                    // swipe right
                    if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        PrevClicked();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the deck view's coroutine for the selected set's id, together with the champion
    /// sprites.
    /// </summary>
    private void InitializeLayout()
    {
        if (_sets.Count == 0)
            return;
        StartCoroutine(_deckSelection.Init(_sets[_currentSetIndex].setID, _creatureChampionSprites));
    }

    public void BackToPreviousPage()
    {
        LoadPreviousPage();
    }

    /// <summary>
    /// The set id is saved so the next Init restores this deck. The MatchMakingPage handlers are
    /// registered before the request goes out so they are in place for the reply. Every request
    /// uses DECK_TYPE.FIGHTLINGS.
    /// </summary>
    public void StartMatchMaking()
    {
        if (_sets.Count == 0)
            return;
        _fightButton.SetActive(false); // disable the fight button
        ObscuredPrefs.SetInt("DeckIdBattle", _sets[_currentSetIndex].setID);
        NetworkResponseManager.GetRPCEvent<RPC_MMS_Client_Connect_Response>(FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT_RESPONSE).GenericRPCEvent += MatchMakingPage.OnGettingPlayerMatchMakingInit;
        NetworkResponseManager.GetRPCEvent<RPC_MMS_ConnectionData_DS>(FL_RPCTYPE.FL_RPCTYPE_MMS_CONNECTIONDATA_DS).GenericRPCEvent += MatchMakingPage.ReceiveConnectionDataForDuel;
        RPC_MMS_Client_Connect clientConnection = new RPC_MMS_Client_Connect(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, DECK_TYPE.FIGHTLINGS, _sets[_currentSetIndex].setID);
        LIVE_TCP_Connection_MMS.instance.Send(clientConnection);
        MainMenuHolder.Instance.SetHolderActive(true);
        MainMenuHolder.Instance.ActivateButtons(true);
    }

    /// <summary>
    /// Sends the same connect request as StartMatchMaking for the current set, now that a player
    /// name exists.
    /// </summary>
    public void OnNameSuccess()
    {
        MainMenuHolder.Instance.SetHolderActive(false);
        RPC_MMS_Client_Connect clientConnection = new RPC_MMS_Client_Connect(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, DECK_TYPE.FIGHTLINGS, _sets[_currentSetIndex].setID);
        LIVE_TCP_Connection_MMS.instance.Send(clientConnection);
    }

    /// <summary>
    /// Returns "Creature" for the creature ingredient type and "Res" for any other type.
    /// </summary>
    public static string GetIngredientToken()
    {
        return activeCraftingType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE ? "Creature" : "Res";
    }

    /// <summary>
    /// The time is always stored, but it is only shown while the current season is displayed.
    /// </summary>
    private void UpdateSeasonEnd(string formattedTime)
    {
        _storedFormattedTime = formattedTime;

        if (_currentLeaderBoardActive)
        {
            _seasonView.durationUntilSeasonEnds = Localization.Get("LEADERBOARD_SEASON_LENGTH") + " " + _storedFormattedTime;
        }
        else
        {
            _seasonView.durationUntilSeasonEnds = Localization.Get("LEADERBOARD_SEASON_ENDED");
        }
    }

    /// <summary>
    /// Resets the state to the current season and its list, but leaves the season buttons
    /// unchanged.
    /// </summary>
    private void UpdateSeasonView()
    {
        _currentLeaderBoardActive = true;
        _seasonView.IsCurrentList = true;
        _seasonView.durationUntilSeasonEnds = Localization.Get("LEADERBOARD_SEASON_LENGTH") + " " + _storedFormattedTime;
        _seasonView.Init(RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard.mLeaderboardCurrent,RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard.mPosLeaderboardCurrent , true);
    }

    /// <summary>
    /// Switches between the current and previous season. When switching back, fresh data is
    /// requested if LeaderBoardManager allows it; otherwise the cached data is redrawn.
    /// </summary>
    public void SwitchSeasonView()
    {
        if(_currentLeaderBoardActive)
        {
            _actualSeasonButton.Selected = false;
            _lastSeasonButton.Selected = true;
            _currentLeaderBoardActive = false;
            _seasonView.IsCurrentList = false;
            _seasonView.durationUntilSeasonEnds = Localization.Get("LEADERBOARD_SEASON_ENDED");
            _seasonView.Init(RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard.mLeaderboardPrev, RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard.mPosLeaderboardPrev, false);
        }
        else
        {
            _actualSeasonButton.Selected = true;
            _lastSeasonButton.Selected = false;
            _currentLeaderBoardActive = true;
            _seasonView.IsCurrentList = true;
            _seasonView.durationUntilSeasonEnds = Localization.Get("LEADERBOARD_SEASON_LENGTH") + " " + _storedFormattedTime;
            if(LeaderBoardManager.leaderBoardUpdatePossible)
            {
                UpdateLeaderBoardData();
            }
            else
            {
                UpdateSeasonView();
            }
        }
    }

    /// <summary>
    /// Clears leaderBoardUpdatePossible before sending the request. The reply arrives through
    /// OnLeaderBoardUpdate, which stores the data and calls UpdateSeasonView.
    /// </summary>
    private void UpdateLeaderBoardData()
    {
        if(_currentLeaderBoardActive)
        {
            LeaderBoardManager.leaderBoardUpdatePossible = false;
            var request = new RPC_PS_Leaderboard_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
            LIVE_TCP_Connection_PS.instance.SendToPS(request, false);
        }
    }

    /// <summary>
    /// Removes the RPC, countdown and deck-ready handlers added in Init.
    /// </summary>
    protected override void CleanUp()
    {
        unsubscribe();
    }
}
