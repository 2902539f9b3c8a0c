/*
 * Runs the radar map screen and starts the minigame from it. Init reuses or creates the RadarView
 * singleton, switches the main camera's clear flags, and wires up RPC, radar update and WS
 * connection handlers. It also gives the view a new RadarControl, which OnRadarUpdate fills with
 * cells, bounds and weather. OpenPortal sends a minigame request with the current GPS position;
 * the response plays a camera zoom and a transition effect, and that effect's animation event
 * shows the minigame. CleanUp reverses Init's subscriptions and settings.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

public class RadarPage : BaseMenuPage<RadarPage>, IPage
{
    [SerializeField]
    private GamePage _gamePage;

    [SerializeField]
    private Animator _tutorialAnimatorController;

    [SerializeField]
    private RadarView _radarViewPrefab;
    /// <summary>
    /// Holds the existing singleton instance when there is one, otherwise an instance made from
    /// _radarViewPrefab.
    /// </summary>
    private RadarView _radarView;
    private RadarControl _radarControl;

    /// <summary>
    /// Static, so every RadarPage shares the flag and it persists across page changes.
    /// </summary>
    private static bool _requestLoginRewardEnabled = false;

    [SerializeField]
    private Minigame _minigame;

    [SerializeField]
    private GameObject _minigameTransition;

    [SerializeField]
    private GameObject _overlay;

    /// <summary>
    /// True from OpenPortal until the transition shows the minigame or a WS connection error clears
    /// it.
    /// </summary>
    private bool _minigameActive;

    public GamePage GamePage
    {
        get { return _gamePage; }
    }

    public static bool RequestLoginRewardEnabled
    {
        get { return _requestLoginRewardEnabled; }
       // Setting true calls RequestLoginReward right away; setting false only stores the flag.
       set
        {
            _requestLoginRewardEnabled = value;
            if (value)
            {
                RequestLoginReward();
            }
        }
    }

    private static void RequestLoginReward()
    {
        if (RequestLoginRewardEnabled)
        {
        }
    }
    
    /// <summary>
    /// Returns false, so leaving this page does not unload its asset bundle.
    /// </summary>
    public override bool unloadAssetBundleWhenLeaving { get { return false; } }

    public void WeatherActivateParticle()
    {
        _radarView.WeatherActivateParticle();
    }

    protected override void Init()
    {
        Debug.Log("<color=fuchsia><b>RadarPage::Init()</b></color>");

        NetworkResponseManager.GetRPCEvent<RPC_WS_Minigame_Response>(FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_RESPONSE).GenericRPCEvent += OnMinigameDataReceive;
        // An existing RadarView is reactivated instead of recreated, because CleanUp only
        // deactivates it.
        _radarView = SingletonMonobehaviour<RadarView>.Instance;
        if (_radarView == null)
        {
            _radarView = Instantiate(_radarViewPrefab) as RadarView;
        }
        else
        {
            _radarView.gameObject.SetActive(true);
        }
        MapManager.instance.RemoveAllTiles();

        Input.multiTouchEnabled = true;

        // Saves the clear flags so CleanUp can restore them; Depth clears only the depth buffer
        // and leaves what was drawn before.
        _clearFlagsBackup = Camera.main.clearFlags;
        Camera.main.clearFlags = CameraClearFlags.Depth;

        NetworkResponseManager.GetRPCEvent<RPC_WS_Portal_Catchable>(FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHABLE).GenericRPCEvent += OnPortalPageInit;

        RadarManager.RadarUpdateReceived += OnRadarUpdate;
        _radarControl = new RadarControl(new RadarModel());
        // Replays the last spawnables response, so the new control starts with data instead of
        // waiting for the next radar update.
        if (RadarManager.GetLastSpawnablesRespond() != null)
        {
            OnRadarUpdate(RadarManager.GetLastSpawnablesRespond());
        }
        _radarView.Control = _radarControl;

        AddAssetbundleToUnloadList("portal.core");
        AddAssetbundleToUnloadList("radar.core");

        RadarManager.Instance.OnRadarInit();

        LIVE_TCP_Connection_WS.instance.eventConnectionState += OnConnectionStateChangedWS;
    }

    private void OnConnectionStateChangedWS(TCP_CONNECTION_STATE state)
    {
        // Connection states matter only while a minigame request is pending.
        if (!_minigameActive)
        {
            return;
        }

        switch (state)
        {
            case TCP_CONNECTION_STATE.SEND_ERROR:
            case TCP_CONNECTION_STATE.RECEIVE_TIMEOUT_REACHED:
            case TCP_CONNECTION_STATE.RECEIVE_ERROR:
            case TCP_CONNECTION_STATE.SOCKET_SHUTTING_DOWN:
            case TCP_CONNECTION_STATE.DISCONNECTED:
            case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
                // On these error states the pending flag is cleared, so OpenPortal can send a new
                // request.
                _minigameActive = false;
                Debug.LogFormat("Cancel request due to error {0}", state);
                break;
            case TCP_CONNECTION_STATE.CONNECTING:
            case TCP_CONNECTION_STATE.CONNECTED:
            case TCP_CONNECTION_STATE.SENDING:
            case TCP_CONNECTION_STATE.RECEIVING:
            case TCP_CONNECTION_STATE.NOT_INITIALISED:
            default:
            {

                break;
            }
        }
    }

	private void OnEnable()
	{
		RequestLoginReward();
		MainMenuHolder.Instance.SetHolderActive(true);
		MainMenuHolder.Instance.ActivateButtons(true);
	}

	private void OnDisable()
	{

	}

    public void ShowPlayer()
    {
        SingletonMonobehaviour<RadarView>.Instance.Player.Visible = true;
    }

    private void OnPortalPageInit(RPC_WS_Portal_Catchable rpc)
    {
    }

    private string convertRemainingTime(int value)
    {
        // Formats seconds as mm:ss; for example, 125 gives 125/60 = 2 and 125%60 = 5, so the
        // result is "02:05".
        string timeMinu = Mathf.Floor(value / 60).ToString("00");
        string timeSec = Mathf.Floor(value % 60).ToString("00");

        return timeMinu + ":" + timeSec;
    }

    // Make the function public in order to attach it to the radar-button
    public void OpenPortal()
    {
        // Sends a request for the current GPS longitude and latitude when no request is pending,
        // or when the WS connection reports not connected. Setting the flag blocks repeat clicks
        // until the flag is cleared.
        if(!_minigameActive || !LIVE_TCP_Connection_WS.instance.Connected)
        {
            _minigameActive = true;
            LIVE_TCP_Connection_WS.instance.SendToWS(new RPC_WS_Minigame_Get(RadarManager.gps.lon, RadarManager.gps.lat), false);
        }
    }

    public void OnMinigameDataReceive(RPC_WS_Minigame_Response minigameData)
    {
        _minigame.Init(minigameData);

        // During the tutorial, the GAME button's glow is turned off when the stored value for the
        // GAME state is 1.
        if(RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 1)
        {
            if(ObscuredPrefs.GetInt(MAINMENUSTATE.GAME.ToString()) == 1)
            {
                MainMenuHolder.Instance.ActivateGlowOnButtonByTargetState(MAINMENUSTATE.GAME, false);
            }
        }

        StartCoroutine(MinigameTransition());
    }

    private IEnumerator MinigameTransition()
    {
        // Raycasts and radar input stay off from here until the effect's EnableNextScreen event
        // fires.
        Raycaster.Enabled = false;
        _radarView.LockInput();
        yield return _radarView.StartCameraZoom(1.0f, 0.2f);
        _radarView.Player.Hide();
        var effect = Instantiate(_minigameTransition) as GameObject;
        effect.transform.SetParent(this.transform, true);
        // Rotates the effect around world Y by the radar camera's yaw, so it lines up with the
        // current view.
        effect.transform.Rotate(0.0f, _radarView.RadarCamera.transform.localEulerAngles.y, 0.0f, Space.World);
        var animationEvt = effect.GetComponent<AnimatorEvents>().GetEvent("EnableNextScreen");
        // The listener belongs to this new effect instance; it shows the minigame, restores input
        // and clears the pending flag.
        animationEvt.AddListener(delegate
        {
            _minigame.gameObject.SetActive(true);
            _radarView.ReleaseInput();
            Raycaster.Enabled = true;
            _minigameActive = false; 
        });
    }

    public void OnCompassClick()
    {
        RadarCamera radarCamera = _radarView.RadarCamera.GetComponent<RadarCamera>();
        radarCamera.FollowTargetRotation = !radarCamera.FollowTargetRotation;
    }

    protected override void CleanUp()
    {
        // Undoes Init: stops location input and radar updates, removes the same handlers, hides
        // the view and restores the camera flags.
        Input.multiTouchEnabled = false;

        GPSProvider.run = false;

        Input.location.Stop();
        RadarManager.radarUpdateActive = false;

        NetworkResponseManager.GetRPCEvent<RPC_WS_Portal_Catchable>(FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHABLE).GenericRPCEvent -= OnPortalPageInit;
        NetworkResponseManager.GetRPCEvent<RPC_WS_Minigame_Response>(FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_RESPONSE).GenericRPCEvent -= OnMinigameDataReceive;

        RadarManager.RadarUpdateReceived -= OnRadarUpdate;

        // The view is deactivated rather than destroyed, so the next Init finds and reuses it;
        // Unity's null check skips a view that is already destroyed.
        if (_radarView)
        {
            _radarView.gameObject.SetActive(false);
        }

        if (Camera.main)
        {
            Camera.main.clearFlags = _clearFlagsBackup;
        }

        LIVE_TCP_Connection_WS.instance.eventConnectionState -= OnConnectionStateChangedWS;
    }

    private void OnRadarUpdate(RPC_WS_Spawnables_Respond rpc)
    {
        // Copies the spawnables response into the control that the view reads, then turns GPS
        // updates on.
        _radarControl.CurrentCell = rpc.bounds;
        _radarControl.Weather = rpc.idWeather;
        _radarControl.Cells = rpc.cells;

		RadarManager.gpsUpdateActive = true;
	}

    private CameraClearFlags _clearFlagsBackup;
}
