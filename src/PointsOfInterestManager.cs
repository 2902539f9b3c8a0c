/*
 * Manages the map tiles around the player's GPS position and places timed radar events on them.
 * OnGpsUpdate re-centres the world origin and works out which tile indices are nearby. It creates
 * and starts loading any missing tiles nearest-first, repositions every tile and removes tiles
 * beyond the unload distance. Radar events arrive through RadarManager.RadarEventCreated, are
 * skipped if already known, and are kept in _activeEvents until a once-per-second coroutine
 * expires them against the Unix time that Update refreshes each frame. Static counters group tile
 * request, receive and cache counts into three-second windows and report each window as one
 * tracking event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using static Coala;
using UnityEngine;
using UnityEngine.Networking;

public class PointsOfInterestManager : SingletonMonobehaviour<PointsOfInterestManager>
{
	/// <summary>
	/// A timed map event; ViewObject stays null until a loaded tile covers Position, and
	/// EventConfig is set only when that view is built.
	/// </summary>
	public class RadarEvent
	{
		public Coordinates Position;
		public uint StartTimeUtc;
		public uint EndTimeUtc;
		public RADAR_SPECIAL_EVENT EventType;
		public GameObject ViewObject;
		public RadarEventConfig EventConfig;
	}

	[SerializeField] private bool _debugMode;
	[SerializeField] private PoiConfig[] _pointsOfInterest;
	[SerializeField] private RadarEventConfig[] _eventTypes;
	[SerializeField] private Transform _poiParent;
	[SerializeField] private PoiConfig _debugConfig;
	[SerializeField] private PoiRenderConfig _renderConfig;
	[SerializeField] private string[] _mergeValues = {"kind"};
	[SerializeField] private float _mergeRange = 50;
	private readonly List<PoIGroup> _groups = new List<PoIGroup>();
	private readonly List<PointsOfInterestMarker> _markers = new List<PointsOfInterestMarker>();

	private DateTime _epochStart;
	/// <summary>
	/// Seconds since the Unix epoch, recomputed every frame in Update and read as whole seconds by
	/// UpdateLifetime.
	/// </summary>
	private TimeSpan _unixTime;
	public TimeSpan CurrentTime => _unixTime;

	private readonly List<RadarEvent> _activeEvents = new List<RadarEvent>();

	protected override void Awake()
	{
		base.Awake();
		// The tracking methods are static and have no instance, so the serialized keys are copied
		// into static properties here.
		TilesRequestedTrackingKey = _tilesRequestedTrackingKey;
		TilesReceivedTrackingKey = _tilesReceivedTrackingKey;
		TilesCachedTrackingKey = _tilesCachedTrackingKey;
		RadarManager.RadarEventCreated += OnRadarEventCreate;
		_epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		RemoveAllTiles();
		RadarManager.RadarEventCreated -= OnRadarEventCreate;
	}

	private void OnEnable()
	{
		// The expiry coroutine runs only while enabled, because OnDisable stops all coroutines and
		// this restarts it.
		StartCoroutine(UpdateLifetime());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	private void Update()
	{
		_unixTime = (DateTime.UtcNow - _epochStart);

		foreach (RadarEvent radarEvent in _activeEvents)
		{
			// If no tile covered the event when it arrived, or its view was destroyed along with a
			// tile, this retries every frame until a covering tile exists.
			if (radarEvent.ViewObject == null)
			{
				CreateRadarEventView(radarEvent);
			}
		}
	}

	private IEnumerator UpdateLifetime()
	{
		while (true)
		{
			// A yield cannot sit inside a try with a catch, so the wait is placed after it;
			// catching here keeps the expiry loop running after an exception.
			try
			{
				uint unixTime = (uint) _unixTime.TotalSeconds;

				foreach (var radarEvent in _activeEvents)
				{
					// An expired event whose view has a DynamicPointOfInterest plays Disappear,
					// and any other view is destroyed; events that never got a view are dropped by
					// RemoveAll below.
					if (radarEvent.EndTimeUtc <= unixTime)
					{
						if (radarEvent.ViewObject == null)
						{
							continue;
						}

						var poi = radarEvent.ViewObject.GetComponent<DynamicPointOfInterest>();
						if (poi)
						{
							poi.Disappear();
						}
						else
						{
							Destroy(radarEvent.ViewObject);
						}
					}
				}

				_activeEvents.RemoveAll(evt => evt.EndTimeUtc <= unixTime);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			yield return new WaitForSeconds(1);
		}
	}

	public PoiConfig GetPoiConfig(Poi poi)
	{
		// Matches on label only and returns null when no configured label fits.
		return _pointsOfInterest.FirstOrDefault(p => p.Label == poi.label);
	}

	private void OnRadarEventCreate(RPC_WS_RadarEvent_Create rpc)
	{
		foreach (var evt in rpc.mRadarEvents)
		{
			// An event counts as a duplicate when its position, end time and type match an active
			// one; the start time is not compared.
			var activeEvent = FindActiveEvent(evt.mLong, evt.mLat, evt.mTimestampUtcEnd, evt.mEvent);
			if (activeEvent == null)
			{
				AddRadarEvent(evt);
			}
		}
	}

	private RadarEvent FindActiveEvent(double lon, double lat, uint endTime, RADAR_SPECIAL_EVENT type)
	{
		return _activeEvents.Find(
			evt => evt.Position.isEqualTo(lon, lat) && evt.EndTimeUtc == endTime && evt.EventType == type);
	}

	private void AddRadarEvent(RPC_DATA_RadarEvent rpcData)
	{
		var radarEvent = new RadarEvent
		{
			Position = new Coordinates(rpcData.mLong, rpcData.mLat, 0),
			StartTimeUtc = rpcData.mTimestampUtcStart,
			EndTimeUtc = rpcData.mTimestampUtcEnd,
			EventType = rpcData.mEvent
		};

		_activeEvents.Add(radarEvent);

		// Appear runs only when the event first arrives, not when Update rebuilds a view later.
		var poi = CreateRadarEventView(radarEvent);
		if (poi)
		{
			var dynamicPoint = poi.GetComponent<DynamicPointOfInterest>();
			if (dynamicPoint)
			{
				dynamicPoint.Appear();
			}
		}
	}

	private GameObject CreateRadarEventView(RadarEvent radarEvent)
	{
		PointsOfInterestTile tile = GetTileAtCoordinates(radarEvent.Position.longitude, radarEvent.Position.latitude);
		if (tile == null)
		{
			return null;
		}

		var eventConfig = GetConfigForEventType(radarEvent.EventType);
		if (eventConfig == null || eventConfig.Prefab == null)
		{
			Debug.LogErrorFormat("No prefab found for Event Type: {0}", radarEvent.EventType);
			return null;
		}

		radarEvent.EventConfig = eventConfig;

		var point = Instantiate(eventConfig.Prefab);
		radarEvent.ViewObject = point;
		// The world position is set before parenting, and SetParent keeps world position, so the
		// view stays at the event's coordinates under the tile.
		point.transform.position = radarEvent.Position.convertCoordinateToVector();
		point.transform.SetParent(tile.transform, true);

		var dynamicPoi = point.GetComponent<DynamicPointOfInterest>();
		if (dynamicPoi)
		{
			dynamicPoi.Init(radarEvent);
		}

		return point;
	}

	private RadarEventConfig GetConfigForEventType(RADAR_SPECIAL_EVENT eventType)
	{
		// Returns the first config with that type, or null, which makes CreateRadarEventView log
		// an error and skip the view.
		return Array.Find(_eventTypes, x => x.EventType == eventType);
	}

	private static int _tilesRequested = 0;
	private static string TilesRequestedTrackingKey { get; set; }
	private static string TilesReceivedTrackingKey { get; set; }
	private static string TilesCachedTrackingKey { get; set; }
	public static string CachePath
	{
		get
		{
			if (_cachePath == null)
			{
				// Built once on first use, then reused by every tile's cache path.
				_cachePath = Application.temporaryCachePath + "/PoiTiles/";
			}

			return _cachePath;
		}
	}

	public void OnGpsUpdate(Coordinates newPosition)
	{
		// The origin moves first so the later UpdatePosition calls place tiles relative to the new
		// position.
		Coordinates.setWorldOrigin(newPosition);

		// The list filled by adiacentNTiles is sorted by distance from the returned centre, so the
		// nearest tiles are created and start loading first.
		_comparer.CenterTileCoords = newPosition.adiacentNTiles(_zoomLevel, _bufferRadiusInTiles, _tmpTilesCoordinates);
		_tmpTilesCoordinates.Sort(_comparer);

		string key = null;
		// The four listed connection modes use the public key, and every other mode uses the dev
		// key.
		switch (LIVE_TCP_Connection_VS.instance.connectionMode)
		{
			case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
			case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
			case CONNECTION_MODE.TF_FL_EUROPE:
			case CONNECTION_MODE.TF_FL_SYDNEY:
			{
				key = _publicKey;
				break;
			}
			default:
				key = _devKey;
				break;
		}

		foreach (Vector2 vector2 in _tmpTilesCoordinates)
		{
			// Tile coordinates come back as floats and are rounded to integer tile indices; an
			// index that already has a tile is not loaded again.
			int x = Mathf.RoundToInt(vector2.x);
			int y = Mathf.RoundToInt(vector2.y);

			Vector2I index = new Vector2I(x, y);
			var tile = GetTile(index);
			if (tile == null)
			{
				tile = AddTile(index);
				tile.Load(index, _renderConfig, _pointsOfInterest, _zoomLevel, _url, key);
			}
		}

		// Every tile, old or new, must be moved because the world origin has just changed.
		foreach (var tile in _poiTiles)
		{
			tile.UpdatePosition();
		}

		UnloadDistantTiles(newPosition);
	}

	public static void TrackTileRequested()
	{
		// The first call in a window starts a three-second realtime timer and later calls only
		// count, so five requests within three seconds produce one report with value 5, after
		// which the counter resets and the next call opens a new window.
		if (_tilesRequested == 0)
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

	static int _tilesReceived;
	static int _tilesCached;
	static string _cachePath;

	private static IEnumerator TrackTile(string trackingKey, Func<int> getCount, Action resetCount)
	{
		yield return new WaitForSecondsRealtime(3f);

		TrackTiles(trackingKey, getCount());
		resetCount();
	}

	private static void TrackTiles(string trackingKey, int tileCount)
	{
		Debug.LogFormat("Poi Tracking {0}: {1}", trackingKey, tileCount);

		// The count is always logged but is sent only when player data is available and the window
		// counted at least one tile.
		if (RPC_LS_ClientDatabaseInit.instance != null && tileCount > 0)
		{
			var trackingEvent = new RPC_TS_Event(TrackingEventType.CORE, TrackingEventSubType.RADAR_MAPTILE_REQUEST, RPC_LS_ClientDatabaseInit.instance.playerData.playerId, new[]
			{
				new RPC_Data_TS_EventData(TrackingEventDataKey.MAPTILES_REQUESTED, trackingKey),
				new RPC_Data_TS_EventData(TrackingEventDataKey.VALUE, tileCount.ToString())
			});

			LIVE_TCP_Connection_TS.instance.SendToTS(trackingEvent, false);
		}
	}

	/// <summary>
	/// Returns the tile a geographic coordinate appears in, if we have one loaded.
	/// </summary>
	public PointsOfInterestTile GetTileAtCoordinates(double lon, double lat)
	{
		// Linear scan that returns the first tile whose GPS bounds contain the point, or null when
		// no loaded tile does.
		for (int i = 0; i < _poiTiles.Count; i++)
		{
			var tile = _poiTiles[i];
			if (tile.GPSBounds.Contains(lon, lat))
			{
				return tile;
			}
		}
		return null;
	}

	private PointsOfInterestTile AddTile(Vector2I index)
	{
		// The GameObject is named "x/y" after the tile index, and the PointsOfInterestTile
		// component is added at creation.
		GameObject go = new GameObject(string.Format("{0}/{1}", index.x, index.y), typeof(PointsOfInterestTile));
		go.transform.SetParent(_poiParent, false);
		go.layer = gameObject.layer;

		var tile = go.GetComponent<PointsOfInterestTile>();
		_poiTiles.Add(tile);

		return tile;
	}

	private void UnloadDistantTiles(Coordinates position)
	{
		for (int i = 0; i < _poiTiles.Count; i++)
		{
			var tile = _poiTiles[i];
			// RemoveTile shifts the list down by one, so the index steps back to avoid skipping
			// the next tile.
			if (tile.Coordinates.DistanceFromPoint(position) >= _unloadDistance)
			{
				Debug.Log("Removing tile" + tile.Index);
				RemoveTile(tile);
				i--;
			}
		}
	}

	private void RemoveTile(PointsOfInterestTile tile)
	{
		_poiTiles.Remove(tile);
		// Radar event views parented to this tile are destroyed with it, and their ViewObject then
		// tests as null, so Update rebuilds them once another covering tile loads.
		Destroy(tile.gameObject);
	}

	private void RemoveAllTiles()
	{
		foreach (var tile in _poiTiles)
		{
			Destroy(tile.gameObject);
		}

		_poiTiles.Clear();
	}

	private PointsOfInterestTile GetTile(Vector2I index)
	{
		for (int i = 0; i < _poiTiles.Count; i++)
		{
			var poiTile = _poiTiles[i];
			if (poiTile.Index == index)
			{
				return poiTile;
			}
		}

		return null;
	}


	[SerializeField]
	private int _zoomLevel = 16;
	[SerializeField]
	private int _bufferRadiusInTiles = 2;
	[SerializeField]
	private float _unloadDistance = 2000f;
	/// <summary>
	/// A format string filled with zoom, tile x, tile y and API key as placeholders {0} to {3}, as
	/// PointsOfInterestTile formats it.
	/// </summary>
	[SerializeField]
	private string _url;
	[SerializeField]
	private string _publicKey;
	[SerializeField]
	private string _devKey;
	[SerializeField]
	private string _tilesRequestedTrackingKey = "CoalaRequested";
	[SerializeField]
	private string _tilesReceivedTrackingKey = "CoalaReceived";
	[SerializeField]
	private string _tilesCachedTrackingKey = "CoalaCached";

	private List<PointsOfInterestTile> _poiTiles = new List<PointsOfInterestTile>();
	private Dictionary<Vector2I, PointsOfInterestTile> _poiIndexToTile = new Dictionary<Vector2I, PointsOfInterestTile>();
	/// <summary>
	/// Scratch list refilled and sorted on each GPS update to avoid allocating a new list.
	/// </summary>
	private List<Vector2> _tmpTilesCoordinates = new List<Vector2>(9);
	private CoordinateComparer _comparer = new CoordinateComparer();

	private class CoordinateComparer : IComparer<Vector2>
	{
		public Vector2 CenterTileCoords;

		/// <summary>
		/// Orders tile coordinates by their distance from CenterTileCoords, nearest first.
		/// </summary>
		public int Compare(Vector2 a, Vector2 b)
		{
			float distA = Mathf.Abs(Vector2.Distance(CenterTileCoords, a));
			float distB = Mathf.Abs(Vector2.Distance(CenterTileCoords, b));

			return distA.CompareTo(distB);
		}
	}
}
