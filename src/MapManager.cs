using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public static MapManager instance = null;

    [SerializeField]
    private LayerConfig[] _layers; //The layer configurations which need to be assigned in the Unity's inspector
    [SerializeField]
    private string _url; //The url requests go to
    [SerializeField]
    private int _zoomLevel = 16; //The map's zoom level where level 1 is the entire world
    [SerializeField]
    private int _bufferRadiusInTiles = 2; //Determines how many tiles to load at one time
    [SerializeField]
    private float _unloadDistance = 1000f; //Distance from the player's position beyond which tiles are unloaded

    [SerializeField]
    private string _tilesRequestedTrackingKey = "MapboxRequested";
    [SerializeField]
    private string _tilesReceivedTrackingKey = "MapboxReceived";
    [SerializeField]
    private string _tilesCachedTrackingKey = "MapboxCached";

    [SerializeField]
    private string _publicKey = "YOUR_MAPBOX_ACCESS_TOKEN";
    [SerializeField]
    private string _devKey = "YOUR_MAPBOX_DEV_ACCESS_TOKEN";

    private List<MapTile> _mapTiles = new List<MapTile>(); //Stores all the map tiles currently active
    private Dictionary<long, MapTile> _buildingIds = new Dictionary<long, MapTile>(); //Stores all the ids of building polygons which have been generated, the MapTile is the parent tile of that building

    private List<Vector2> _tmpTilesCoordinates = new List<Vector2>(9);
    private CoordinateComparer _comparer = new CoordinateComparer();

    /// <summary>
    /// Counters are static and shared by every manager instance.
    /// </summary>
    private static int _tilesRequested, _tilesReceived, _tilesCached;

    private static string _cachePath;

    /// <summary>
    /// Static copies of the inspector keys so the static tracking calls can reach them; set in
    /// Awake, so tracking before then uses null keys.
    /// </summary>
    private static string TilesRequestedTrackingKey { get; set; }
    private static string TilesReceivedTrackingKey { get; set; }
    private static string TilesCachedTrackingKey { get; set; }

    public static string CachePath
    {
        get
        {
            if (_cachePath == null)
            {
                // Built once on first use and reused after that.
                _cachePath = Application.temporaryCachePath + "/MapTiles/";
            }
            return _cachePath;
        }
    }

    /// <summary>
    /// Called by Gps script when the player's location changes, this is the main logic of the entire script
    /// </summary>
    /// <param name="newPosition"></param>
    public void OnGpsUpdate(Coordinates newPosition)
    {
        //Update the new world origin
        Coordinates.setWorldOrigin(newPosition);

        //Generate a list of coordinates (of adjacent n tiles) around the player
        _comparer.CenterTileCoords = newPosition.adiacentNTiles(_zoomLevel, _bufferRadiusInTiles, _tmpTilesCoordinates);

        //Sort the list based on how far away the coordinates are from the player's coordinate (aka which tile the player is on)
        _tmpTilesCoordinates.Sort(_comparer);

        string key = null;
        // Release connection modes use the public token; every other mode falls back to the dev
        // token.
        switch (LIVE_TCP_Connection_VS.instance.connectionMode)
        {
            case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
            case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
            case CONNECTION_MODE.TF_FL_EUROPE:
            case CONNECTION_MODE.TF_FL_SYDNEY:
                key = _publicKey; break;
            default:
                key = _devKey; break;
        }

        //Iterate through all coordinates and initiate the load process for the ones which haven't been yet
        foreach (Vector2 tileCoords in _tmpTilesCoordinates)
        {
            //Converts the floating point value to integer
            int xIdx = Mathf.RoundToInt(tileCoords.x);
            int yIdx = Mathf.RoundToInt(tileCoords.y);

            //Generates an index array from the integer coordinates
            Vector2I idx = new Vector2I(xIdx, yIdx);

            //Check if a map tile with the supplied coordinates exists
            MapTile tile = GetTile(idx);
            // Only tiles not already present are created, so repeated GPS updates never load a
            // tile twice.
            if (tile == null)
            {
                //Adds a map tile with the supplied coordiantes as its within the buffer range and doesn't exist
                tile = AddTile(idx);
                //Initiates the download
                tile.Load(idx, _zoomLevel, _layers, _url, key, _buildingIds);
            }
        }

        //Loop through all the loaded map tiles and update their positions given the new world origin
        foreach (MapTile tile in _mapTiles)
        {
            tile.UpdatePosition();
        }

        //Unload all map tiles which are considered too far away
        UnloadDistantTiles(newPosition);
    }

    public static void TrackTileRequested()
    {
        // The first hit in a batch starts a 3 s realtime window; later hits only add to the count
        // until the coroutine reports and resets it.
        if(_tilesRequested == 0)
        {
            LIVE_TCP_Connection_TS.instance.StartCoroutine(TrackTile(TilesRequestedTrackingKey, () => _tilesRequested, () => _tilesRequested = 0));
        }
        _tilesRequested++;
    }

    public static void TrackTileReceived()
    {
        if (_tilesReceived == 0)
        {
            LIVE_TCP_Connection_TS.instance.StartCoroutine(TrackTile(TilesReceivedTrackingKey, () => _tilesReceived, () => _tilesReceived = 0));
        }
        _tilesReceived++;
    }

    public static void TrackTileCached()
    {
        if (_tilesCached == 0)
        {
            LIVE_TCP_Connection_TS.instance.StartCoroutine(TrackTile(TilesCachedTrackingKey, () => _tilesCached, () => _tilesCached = 0));
        }
        _tilesCached++;
    }

    private static IEnumerator TrackTile(string trackingKey, Func<int> getCount, Action resetCount)
    {
        // Realtime wait, so the batch closes even when the time scale is zero.
        yield return new WaitForSecondsRealtime(3f);
        TrackTiles(trackingKey, getCount());
        resetCount();
    }

    private static void TrackTiles(string trackingKey, int tileCount)
    {
        Debug.LogFormat("Map Tracking {0}: {1}", trackingKey, tileCount);
        // Empty batches and calls before the player database exists are logged but not sent.
        if (RPC_LS_ClientDatabaseInit.instance != null && tileCount > 0)
        {
            RPC_TS_Event trackingEvent = new RPC_TS_Event(
                TrackingEventType.CORE,
                TrackingEventSubType.RADAR_MAPTILE_REQUEST,
                RPC_LS_ClientDatabaseInit.instance.playerData.playerId,
                new RPC_Data_TS_EventData[]
                {
                new RPC_Data_TS_EventData(TrackingEventDataKey.MAPTILES_REQUESTED, trackingKey),
                new RPC_Data_TS_EventData(TrackingEventDataKey.VALUE, tileCount.ToString()),
                });

            LIVE_TCP_Connection_TS.instance.SendToTS(trackingEvent, false);
        }
    }

    /// <summary>
    /// Returns the tile which contains the supplied coordinates or null if none is found
    /// </summary>
    public MapTile GetTileAtCoordinates(double lon, double lat)
    {
        for (int i = 0; i < _mapTiles.Count; i++)
        {
            MapTile tile = _mapTiles[i];
            // Returns the first matching tile in load order; a point on a shared border goes to
            // whichever loaded first.
            if (tile.GPSBounds.Contains(lon, lat))
            {
                return tile;
            }
        }
        return null;
    }

    private void Awake()
    {
        instance = this;
        TilesRequestedTrackingKey = _tilesRequestedTrackingKey;
        TilesReceivedTrackingKey = _tilesReceivedTrackingKey;
        TilesCachedTrackingKey = _tilesCachedTrackingKey;
    }

    private void OnDestroy()
    {
        RemoveAllTiles();
    }

    /// <summary>
    /// Creates a new empty game object and attaches a map tile script
    /// </summary>
    private MapTile AddTile(Vector2I index)
    {
        GameObject go = new GameObject(string.Format("{0}/{1}", index.x, index.y), typeof(MapTile));
        go.transform.SetParent(transform, false);
        go.layer = gameObject.layer;

        MapTile tile = go.GetComponent<MapTile>();
        _mapTiles.Add(tile);

        return tile;
    }

    /// <summary>
    /// Takes the current position and unloads all tiles which are considered too far away
    /// </summary>
    private void UnloadDistantTiles(Coordinates position)
    {
        for (int i = 0; i < _mapTiles.Count; i++)
        {
            //Calculate the 2d distance for each tile
            MapTile tile = _mapTiles[i];
            if (tile.Coordinates.DistanceFromPoint(position) >= _unloadDistance)
            {
                RemoveTile(tile);
                // Step back because Remove shifted later tiles down one slot; without this every
                // tile after a removed one would be skipped.
                i--;
            }
        }
    }

    /// <summary>
    /// Removes the supplied map tile from the memory
    /// </summary>
    private void RemoveTile(MapTile tile)
    {
        // The building id dictionary is not cleared here, so entries can still point at destroyed
        // tiles.
        _mapTiles.Remove(tile);
        Destroy(tile.gameObject);
    }

    public void RemoveAllTiles()
    {
        foreach (MapTile tile in _mapTiles)
        {
            Destroy(tile.gameObject);
        }

        // Cleared after the loop because Destroy is deferred and the list cannot change while
        // enumerated.
        _mapTiles.Clear();
    }

    /// <summary>
    /// Returns a specific map tile by searching for a tile with supplied coordinates
    /// </summary>
    private MapTile GetTile(Vector2I index)
    {
        // Linear search; cost grows with the buffer radius, e.g. radius 2 gives up to 25 tiles per
        // lookup.
        for (int i = 0; i < _mapTiles.Count; i++)
        {
            MapTile tile = _mapTiles[i];
            if (tile.Index == index)
            {
                return tile;
            }
        }
        return null;
    }

    /// <summary>
    /// Helper class which measures the distance between two coordinates
    /// </summary>
    private class CoordinateComparer : IComparer<Vector2>
    {
        public Vector2 CenterTileCoords;

        public int Compare(Vector2 a, Vector2 b)
        {
            // Distance is never negative, so Abs has no effect; ties keep no defined order because
            // List.Sort is unstable.
            float aDistance = Mathf.Abs(Vector2.Distance(CenterTileCoords, a));
            float bDistance = Mathf.Abs(Vector2.Distance(CenterTileCoords, b));

            return aDistance.CompareTo(bDistance);
        }
    }
}

[Serializable]
public class LayerConfig
{
    public string LayerName; //The layer name matching the Mapbox documentation

    public bool Points = false; //Whether or not to render points
    public bool Lines = true; //Whether or not to render lines
    public bool Polygons = true; //Whether or not to render polygons

    public FilterConfigPair Default;

    public FilterConfigPair[] Configs; //Use this to differentiate between different colors and styles of the features
}

[Serializable]
public class FilterConfigPair
{
    public RenderConfig RenderConfig;
    public MapFilter[] Filters; //Each filter should have a corresponding configuration to tell the script how to render it
}

[Serializable]
public class MapFilter
{
    public string Property; //This should correspond to the property in the layer/feature (see Mapbox documentation)
    public string[] Values; //The value the property should be equal to, if the property contains these values it will be matched
    public bool Exclude;
}

[Serializable]
public class RenderConfig
{
    public Material Material;

    public float LineWidth = 4f;

    public GameObject PointMarker; // A prefab which serves as a marker for supplied points with metadata
    public float PolygonHeight;
    public float YOffset;

    public bool GenerateOutlines; // Whether or not to generate outlines based on the drawn polygons
    public Material OutlineMaterial; // Set a material to be used for generating the outlines
    public bool MergeObjects; // Whether or not to merge the polygons into a single mesh per file

    public bool CastShadows = true;
    public bool ReceiveShadows = true;

    public float OutlineZOffset = -0.02f;
    public float OutlineWidth = 10f;
}
