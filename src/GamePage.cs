/*
 * Drives the main game page: it shows a loading screen until a spawnables response arrives, keeps
 * the location-permission screen in step with GpsChecker, and gates the page's buttons. GPS work
 * runs in coroutines. CheckGpsEnabledLoop keeps starting a WaitForGpsEnable waiter, and OnCheck
 * starts InitGPSCheck, which first waits on that same waiter through the shared _waitForGpsEnable
 * field and then starts location services with a limited number of retries. Navigation methods
 * disable the buttons, close the websocket connection and switch the main menu state. The first
 * shop visit is reported once to analytics and to the tracking server.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GamePage : MonoBehaviour
{
    /// <summary>
    /// The analytics event sends each value's numeric position, so NONE is 0 and SHOP is 3, and
    /// reordering the values changes what gets reported.
    /// </summary>
    public enum TRACK_FIRST_CHOICE { NONE, COMBAT, CRAFTING, SHOP, RADAR, SUPPORT, PLAYER_DEX }

    [SerializeField] private GameObject _activateGpsPopUp;
    [SerializeField] private Button _supportButton = null;
    [SerializeField] private Button _hourlyBoosterButton = null;
    [SerializeField] private Button _questButton = null;
    [SerializeField] private Button _adButton = null;
    [SerializeField] private RectTransform _loadingScreen = null;
    [SerializeField] private GameObject _gpsScreen = null;
    [SerializeField] private CurrencyViewController _currencyController;

    /// <summary>
    /// Attempts left in the current OnCheck run: reset from _numRetries on each accepted call and
    /// decremented on each failed start.
    /// </summary>
    private int _retriesLeft;
    /// <summary>
    /// Set while an InitGPSCheck run is active so OnCheck ignores repeat calls; it is cleared when
    /// the run ends or the page is disabled.
    /// </summary>
    private bool _isChecking;
    [SerializeField] private GpsChecker _gpsChecker;

    /// <summary>
    /// The running WaitForGpsEnable coroutine, or null when none runs; both the loop and
    /// InitGPSCheck read it, so they share one waiter instead of starting a second.
    /// </summary>
    private Coroutine _waitForGpsEnable;

    [SerializeField]
    private int _numRetries = 3;

    public CurrencyViewController CurrencyController { get { return _currencyController; } }
    public bool ButtonsInteractable { get; private set; }

    void Awake()
    {
        ButtonsInteractable = true;
        // Registered here and removed in OnDestroy, so spawnables responses are handled even while
        // the page is disabled.
        NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent += OnSpawnablesRespond;
        LIVE_TCP_Connection_WS.instance.eventConnectionState -= OnWSConnectionStateChanged;

        CheckGpsStatus();
        // The loading screen stays up while there is no cell data; OnSpawnablesRespond hides it
        // later.
        ShowLoadingScreen(!RadarManager.HasCellData);

        // Seeds the currency view with the current amounts of currencies 1 and 2 from the player
        // data.
        _currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
        _currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);
    }

    void OnWSConnectionStateChanged(TCP_CONNECTION_STATE value)
    {
        // On a disconnect the page's buttons are re-enabled.
        if (value == TCP_CONNECTION_STATE.DISCONNECTED)
        {
            Debug.LogError("OnWSConnectionStateChanged to DISCONNECTED");
            SetButtonInteractability(true);
        }
    }

    void OnEnable()
    {
        GpsChecker.OnRefresh += OnRefreshGps;
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("CheckGpsEnabledLoop");
    }

    void OnDisable()
    {
        GpsChecker.OnRefresh -= OnRefreshGps;
        StopCoroutine("CheckGpsEnabledLoop");
        // Clearing the field lets the loop started by the next OnEnable begin a fresh waiter, and
        // resetting _isChecking lets OnCheck run again after re-enabling.
        _waitForGpsEnable = null;
        _isChecking = false;
    }

    void OnDestroy()
    {
        NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent -= OnSpawnablesRespond;
    }

    /// <summary>
    /// One flag covers the page's own buttons, the currency view and the main menu buttons;
    /// ButtonsInteractable mirrors the last value set.
    /// </summary>
    public void SetButtonInteractability(bool value)
    {
        ButtonsInteractable = value;

        _currencyController.SetButtonInteractability(value);
        _supportButton.interactable = value;
        _hourlyBoosterButton.interactable = value;
        _questButton.interactable = value;
        _adButton.interactable = value;

        MainMenuHolder.Instance.ActivateButtons(value);
    }

    public void GoToShop()
    {
        // The buttons stay disabled until SetButtonInteractability(true) is called again.
        SetButtonInteractability(false);
        TrackFirstChoice(TRACK_FIRST_CHOICE.SHOP);
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        MainMenuHolder.Instance.ChangeState(MAINMENUSTATE.SHOP);
    }

    public void GoToSupport()
    {
        SetButtonInteractability(false);
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.SUPPORT);
    }

    public void GoToRewardPage()
    {
        SetButtonInteractability(false);
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
    }

    public void GoToQuestPage()
    {
        LIVE_TCP_Connection_WS.instance.CloseConnection();
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.QUEST);
    }

    public void ShowLoadingScreen(bool value)
    {
        _loadingScreen.gameObject.SetActive(value);
    }

    IEnumerator CheckGpsEnabledLoop()
    {
        while (true)
        {
            if (_waitForGpsEnable == null)
            {
                // Yielding the coroutine waits for the waiter to finish, so the 1 s pause below
                // counts from then; when location is already on, a new waiter starts about once
                // per second.
                yield return _waitForGpsEnable = StartCoroutine(WaitForGpsEnable());
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }

    IEnumerator WaitForGpsEnable()
    {
        var instance = (InfoManager)null;

        // The caller stores this waiter once StartCoroutine returns, so it must not end before its
        // first yield: it would clear the field before that and leave it set for good.
        yield return null;

        // Polls once per frame until the user turns location services on.
        while (!Input.location.isEnabledByUser)
        {
            yield return new WaitForEndOfFrame();
        }

        if (instance == InfoManager.Instance)
        {
            InfoManager.ClosePopUpFromExtern(false);
        }
        else if (instance != null)
        {
            instance.ClosePopupBox();
        }

        // Clearing the field tells InitGPSCheck and the loop that no waiter is running.
        _waitForGpsEnable = null;
    }

    IEnumerator InitGPSCheck()
    {
        // Reuses a running waiter instead of starting a second one; either way, location start
        // waits until the services are enabled.
        if (_waitForGpsEnable == null)
        {
            yield return _waitForGpsEnable = StartCoroutine(WaitForGpsEnable());
        }
        else
        {
            while (_waitForGpsEnable != null)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        Debug.Log("0 InitGPSCheck");

        GPSProvider.run = true;
        GPSProvider.StartLocation();
        // Polls once a second while the service is still starting.
        while (Input.location.status == LocationServiceStatus.Initializing)
        {
            Debug.Log("1 Wait");
            yield return new WaitForSeconds(1);
        }

        if (Input.location.status == LocationServiceStatus.Running)
        {
            Debug.Log("2 Complete");
        }
        else
        {
            Debug.Log("3 Failed");
            // Post-decrement: with _numRetries 3, the first three failures see 3, 2 and 1 and
            // retry, and the fourth sees 0 and shows the notification.
            if (_retriesLeft-- > 0)
            {
                // The nested run clears _isChecking when it ends, so yield break keeps this run
                // from doing it again.
                yield return StartCoroutine(InitGPSCheck());
                yield break;
            }

            InfoManager.ShowNotification(Localization.Get("GPS_ERROR_DESCRIPTION"), Localization.Get("GPS_ERROR_HEADER"), "NotificationPopUp");
        }

        // Reached after success and after the error notification alike.
        SingletonMonobehaviour<GPSProvider>.Instance.ForceUpdate();

        _isChecking = false;
    }

    public void CheckGpsStatus()
    {
        // The overlay is turned off only outside the tutorial (InTutorial 0) and when either quest
        // flag was saved.
        if (RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 0)
        {

            //Test here if player has already played as this has been migrated from tutorial to have the snackbar surpressed if player has previously played, but hasn't triggered it before via trigger click... 
            if (ObscuredPrefs.GetBool("QUEST_FIRST_TIME_PRESSSED") || ObscuredPrefs.GetBool("QUEST_SECOND_TIME_PRESSSED"))
            {
                MainMenuHolder.Instance.ActiveOverlay(false);
            }
        }

        // The GPS screen shows exactly when GpsChecker reports that a check is needed; the
        // activation pop-up is always hidden here.
        _gpsScreen.SetActive(GpsChecker.CheckRequired);
        _activateGpsPopUp.SetActive(false);
    }

    void OnRefreshGps(bool canAskPermission, bool permissionGranted, bool sensorEnabled)
    {
        _gpsScreen.SetActive(GpsChecker.CheckRequired);

        // Starts location services directly once permission is granted and the sensor is on,
        // without OnCheck's retry logic.
        if (permissionGranted && sensorEnabled)
        {
            GPSProvider.run = true;
            GPSProvider.StartLocation();
        }
    }

    public void OnCheck()
    {
        if (_isChecking)
        {
            return;
        }

        _isChecking = true;

        // Each accepted call starts with a full retry budget.
        _retriesLeft = _numRetries;

        StopCoroutine("InitGPSCheck");
        StartCoroutine("InitGPSCheck");
    }

    /// <summary>
    /// The null default lets it be called with no response; the argument is never read.
    /// </summary>
    void OnSpawnablesRespond(RPC_WS_Spawnables_Respond rpc = null)
    {
        CheckGpsStatus();
        ShowLoadingScreen(false);
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused == false)
        {
            // On resume only: a stopped or failed location service triggers a new check, which
            // OnCheck ignores if one is already running.
            if (Input.location.status == LocationServiceStatus.Stopped ||
                Input.location.status == LocationServiceStatus.Failed)
            {
                OnCheck();
            }
        }
    }

    void TrackFirstChoice(TRACK_FIRST_CHOICE value)
    {
        // The key is set before sending, so only the first call ever reports and later choices are
        // dropped.
        if (!ObscuredPrefs.HasKey("PlayerFirstChoice"))
        {
            ObscuredPrefs.SetBool("PlayerFirstChoice", true);
            var enventName = "PlayerFirstChoice";
            // Sends "Choice_" plus the enum number, so SHOP gives "Choice_3"; the tracking server
            // event below uses the name "SHOP" instead.
            Analytics.CustomEvent(enventName, new Dictionary<string, object>
            {
                {
                    "Choice", "Choice_" + (int)value
                }
            });

            //TRACKING NEW
            RPC_TS_Event rpcEvent = new RPC_TS_Event(TrackingEventType.CORE, TrackingEventSubType.PLAYER_FIRST_CHOICE, RPC_LS_ClientDatabaseInit.instance.playerData.playerId,
                new RPC_Data_TS_EventData(TrackingEventDataKey.FIRST_CHOICE, value.ToString()));
            LIVE_TCP_Connection_TS.instance.SendToTS(rpcEvent);
        }
    }
}
