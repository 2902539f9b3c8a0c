/*
 * Keeps the client's world-server spawnable data in step with the player's GPS position. A GPS
 * provider on the same game object raises coordinate changes into UpdateGPS, which reports the
 * move and sends one spawnables request at a time when no reply is cached or the player has left
 * the cached bounds. The response handler caches the reply and its bounds, clears the in-flight
 * flag and passes the reply to RadarUpdateReceived listeners; connection errors also clear that
 * flag. Requests can be logged as tracking events, and TrackWsReceived does the same for
 * responses. All state is static, so Init and CleanUp set and reset it around the singleton's
 * lifetime.
 */
using UnityEngine;

public class RadarManager : SingletonMonobehaviour<RadarManager>
{
    private static GPSProvider _gps;

    /// <summary>
    /// Serialized defaults for the tracking keys; Init copies them into the static properties so
    /// static methods can read them.
    /// </summary>
    [SerializeField] private string _wsRequestedTrackingKey = "WorldServerRequested";
    [SerializeField] private string _wsReceivedTrackingKey = "WorldServerReceived";
    
    private static bool _radarUpdateActive;
    public static bool gpsUpdateActive = true;
    
    public static Coordinates PlayerLocation => gps.PlayerLocation;

    private static RPC_Data_Bounds lastCellBounds;
    private static RPC_WS_Spawnables_Respond _lastSpawnables;
    /// <summary>
    /// Zero until the login database RPC arrives; while it is zero, UpdateGPS ignores every
    /// coordinate change.
    /// </summary>
    private static uint playerID;
    /// <summary>
    /// True while a spawnables request is in flight; a response or a connection error clears it,
    /// and it blocks new requests only while the world-server connection is up.
    /// </summary>
    private static bool requestingData;
    
    private static string WsRequestedTrackingKey { get; set; }
    private static string WsReceivedTrackingKey { get; set; }
    

    public static event System.Action<RPC_WS_Spawnables_Respond> RadarUpdateReceived;

    public static event System.Action<RPC_WS_RadarEvent_Create> RadarEventCreated;

    public static IGPSProvider gps
    {
        get
        {
            // Reading the provider before Init has run triggers Init through the singleton
            // instance, which attaches the provider.
            if (_gps == null)
            {
                Instance.Init();
            }

            return _gps;
        }
    }
    
    protected override void Init()
    {
        gpsUpdateActive = true;
        requestingData = false;
        WsRequestedTrackingKey = _wsRequestedTrackingKey;
        WsReceivedTrackingKey = _wsReceivedTrackingKey;
        // An already attached provider is kept, so a repeated Init does not rebind it.
        if (_gps == null)
        {
            SetGPS(gameObject.GetComponent<GPSProvider>());
        }

        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(
            FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += OnPlayerLogin;

        LIVE_TCP_Connection_WS.instance.eventConnectionState += OnConnectionStateChangedWS;
    }

    private void OnConnectionStateChangedWS(TCP_CONNECTION_STATE state)
    {
        // Only a pending request is affected; without one, every state change is ignored.
        if (!requestingData) return;
        
        switch (state)
        {
            case TCP_CONNECTION_STATE.SEND_ERROR:
            case TCP_CONNECTION_STATE.RECEIVE_TIMEOUT_REACHED:
            case TCP_CONNECTION_STATE.RECEIVE_ERROR:
            case TCP_CONNECTION_STATE.SOCKET_SHUTTING_DOWN:
            case TCP_CONNECTION_STATE.DISCONNECTED:
            case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
                // Clearing the flag lets the next coordinate change send a fresh request instead
                // of waiting on a reply that will not arrive.
                requestingData = false;
                Debug.LogFormat("Cancel request due to error {0}", state);
                break;
        }
    }

    public static bool radarUpdateActive
    {
        set
        {
            _radarUpdateActive = value;
            // True adds both world-server handlers and false removes them; CleanUp reads the
            // stored flag to decide whether removal is needed.
            if (_radarUpdateActive)
            {
                NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(
                    FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent += OnRadarUpdate;

                NetworkResponseManager.GetRPCEvent<RPC_WS_RadarEvent_Create>(
                    FL_RPCTYPE.FL_RPCTYPE_WS_RADAREVENT_CREATE).GenericRPCEvent += OnRadarEventCreate;
            }
            else
            {
                NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(
                    FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent -= OnRadarUpdate;

                NetworkResponseManager.GetRPCEvent<RPC_WS_RadarEvent_Create>(
                    FL_RPCTYPE.FL_RPCTYPE_WS_RADAREVENT_CREATE).GenericRPCEvent -= OnRadarEventCreate;
            }
        }
    }

    public static bool HasCellData => _lastSpawnables != null;

    private static void OnPlayerLogin(RPC_LS_ClientDatabaseInit rpc)
    {
        playerID = rpc.playerData.playerId;
    }

    private static void UpdateGPS(double oldLon, double oldLat, double lon, double lat)
    {
        // No request can be built without a player id, so moves before login are dropped.
        if (playerID == 0)
        {
            return;
        }

        if (EfficencyManager.UpdatePossible)
        {
            EfficencyManager.SendMoveToServer(lon, lat);
        }

        // Example: with a cached reply whose bounds contain the new position nothing is requested;
        // stepping outside those bounds sends a new request.
        if (!HasCellData || RequiresNewCellData(lon, lat))
        {
            //then request the data around that location
            if (requestingData && LIVE_TCP_Connection_WS.instance.Connected)
            {
                return;
            }

            if (LIVE_TCP_Connection_WS.instance != null)
            {
                requestingData = true;
                RPC_WS_Spawnables_Get requestSpawnables = new RPC_WS_Spawnables_Get(playerID, lon, lat);
                LIVE_TCP_Connection_WS.instance.SendToWS(requestSpawnables);
                TrackWsRequest(requestSpawnables);
            }
        }
    }

    public static void TrackWsRequest(RPC_WS_Spawnables_Get request)
    {
        // Requests are tracked at the position that was sent, while responses are tracked at the
        // center of the returned bounds.
        TrackWs(WsRequestedTrackingKey, request.pos_lon, request.pos_lat);
    }

    public static void TrackWsReceived(RPC_WS_Spawnables_Respond response)
    {
        TrackWs(WsReceivedTrackingKey, response.bounds.CenterX, response.bounds.CenterY);
    }
    
    private static void TrackWs(string key, double lon, double lat)
    {
        Debug.LogFormat("WS Tracking {0}: {1},{2}", key, lon, lat);
        // Tracking needs the logged-in player's id, so nothing is sent before the login data
        // exists; the value is written as "lon,lat", e.g. 13.4 and 52.5 give "13.4,52.5".
        if (RPC_LS_ClientDatabaseInit.instance != null)
        {
            RPC_TS_Event tsEvent = new RPC_TS_Event(TrackingEventType.CORE, TrackingEventSubType.RADAR_MAPTILE_REQUEST, RPC_LS_ClientDatabaseInit.instance.playerData.playerId, 
                new RPC_Data_TS_EventData(TrackingEventDataKey.MAPTILES_REQUESTED, key),
                new RPC_Data_TS_EventData(TrackingEventDataKey.VALUE, $"{lon},{lat}") 
                );
            LIVE_TCP_Connection_TS.instance.SendToTS(tsEvent);
        }    
    }
    
    
    private static void SetGPS(GPSProvider newGPS)
    {
        if (_gps != null)
        {
             // Unhooks the previous provider so moves are not handled twice.
             _gps.EventCoordinatesChanged -= UpdateGPS;
        }
        _gps = newGPS;
        _gps.EventCoordinatesChanged += UpdateGPS;
        // Pushes the current position at once with a zero old position, so a request can go out
        // without waiting for the first move.
        UpdateGPS(0d, 0d, gps.lon, gps.lat);
    }
    

    private static bool RequiresNewCellData(double lon, double lat)
    {
        // No cached cell means a request is needed.
        if (lastCellBounds == null) return true;

        return !lastCellBounds.Contains(lon, lat);
    }

    private static void OnRadarUpdate(RPC_WS_Spawnables_Respond rpc)
    {
        Debug.Log("<color=red><b>RadarManager::OnRadarUpdate()</b></color>");
        _lastSpawnables = rpc;
        // These bounds are what RequiresNewCellData compares every later move against.
        lastCellBounds = rpc.bounds;
        requestingData = false;
        if (RadarUpdateReceived != null)
        {
            RadarUpdateReceived(rpc);
        }
    }

    private static void OnRadarEventCreate(RPC_WS_RadarEvent_Create rpc)
    {
        if (RadarEventCreated != null)
        {
            RadarEventCreated(rpc);
        }
    }

    /// <summary>
    /// Clearing lastCellBounds forces a request on the next update even if the player has not left
    /// the old cell; the current position goes again to every listener, the map's tiles too.
    /// </summary>
    public void OnRadarInit()
    {
        radarUpdateActive = true;
        lastCellBounds = null;

        var location = PlayerLocation;
        // A zero longitude or latitude counts as no fix yet, so no update is forced and the
        // request waits for a real coordinate change.
        if (location.longitude == 0.0 || location.latitude == 0.0)
        {
            return;
        }
        // && binds tighter than ||, so in the editor the update is forced even when location
        // services are not running.
        if (gps != null && gps.status == LocationServiceStatus.Running || Application.isEditor)
        {
            _gps.ForceUpdate();
        }
    }

    public static RPC_Data_Bounds GetLastBounds() { return lastCellBounds; }
    public static RPC_WS_Spawnables_Respond GetLastSpawnablesRespond() { return _lastSpawnables; }


    protected override void CleanUp()
    {
        StopAllCoroutines();

        gps.EventCoordinatesChanged -= UpdateGPS;

        if (_radarUpdateActive)
        {
            NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(
                FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent -=
                OnRadarUpdate;

            NetworkResponseManager.GetRPCEvent<RPC_WS_RadarEvent_Create>(
                    FL_RPCTYPE.FL_RPCTYPE_WS_RADAREVENT_CREATE).GenericRPCEvent -=
                OnRadarEventCreate;
        }

        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(
            FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -=
            OnPlayerLogin;

        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.GAME).EventStateChange -= OnRadarInit;

        LIVE_TCP_Connection_WS.instance.eventConnectionState -= OnConnectionStateChangedWS;

        // With the static state reset, a later instance starts with no cell, no cached reply and
        // no player id, so nothing is requested until the next login.
        _radarUpdateActive = false;
        lastCellBounds = null;
        _lastSpawnables = null;
        playerID = 0;
    }
}
