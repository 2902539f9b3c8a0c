/*
 * Loads one map tile's points of interest and spawns a marker for each of them. Load fixes the
 * tile's index, centre and GPS bounds, then runs LoadInternal. LoadInternal waits on a
 * LoadPoiDataOperation that requests the tile URL, sending the cached ETag when a cache file
 * exists, retrying failures and reading the disk cache on a 304 response. Decompressing, parsing
 * and writing the cache then run on a thread-pool thread, while the coroutine polls a volatile
 * flag. Afterwards the main thread stores the new ETag in PlayerPrefs and instantiates markers.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using static Coala;
using UnityEngine;
using UnityEngine.Networking;

public class PointsOfInterestTile : MonoBehaviour
{
	private const int NumRetries = 3;

	private Vector2I _index;
	private int _zoom;
	private Coordinates _coordinates;
	private GPSBounds _gpsBounds;
	private float _renderSize;
	private bool _isLoaded;
	private Poi[] _pois;
	private volatile bool _loadingThreadDone;

	public Vector2I Index => _index;
	public int Zoom => _zoom;
	public Coordinates Coordinates => _coordinates;
	public GPSBounds GPSBounds => _gpsBounds;
	public float RenderSize => _renderSize;
	public bool IsLoaded => _isLoaded;

	public void UpdatePosition()
	{
		transform.localPosition = Coordinates.convertCoordinateToVector();
	}

	public void Load(Vector2I index, PoiRenderConfig renderConfig, PoiConfig[] config, int zoom, string url, string apiKey)
	{
		_index = index;
		_coordinates = new Coordinates(index, zoom);

		// The corners lie half a tile on either side of the integer index, so the bounds span the
		// whole tile used by GetTileAtCoordinates.
		Vector2Double bottomLeftTileWorldPos = global::Coordinates.TileToWorldPos(index.x - 0.5, index.y - 0.5, zoom);
		Vector2Double topRightTileWorldPos = global::Coordinates.TileToWorldPos(index.x + 0.5, index.y + 0.5, zoom);
		_gpsBounds = new GPSBounds(bottomLeftTileWorldPos.x, topRightTileWorldPos.x, bottomLeftTileWorldPos.y, topRightTileWorldPos.y);
		_zoom = zoom;

		_renderSize = _coordinates.tileSize(zoom);
		StartCoroutine(LoadInternal(renderConfig, config, url, apiKey));
	}

	private IEnumerator LoadInternal(PoiRenderConfig renderConfig, PoiConfig[] config, string url, string apiKey)
	{
		var loadOp = new LoadPoiDataOperation(this, url, apiKey);
		// Unity iterates the operation through its MoveNext and Current, so this waits until the
		// remote or cached load finishes.
		yield return loadOp;

		ThreadPool.QueueUserWorkItem(state =>
		{
			try
			{
				// Unzip replaces RawData with the decompressed bytes before the cache write, so
				// cached files hold plain data and are never marked Zipped.
				if (loadOp.Zipped)
				{
					loadOp.Unzip();
				}

				LoadFromMemory(loadOp.RawData);
				if (!loadOp.LoadedFromCache)
				{
					WriteCache(loadOp.RawData, loadOp.CachePath);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e, this);
				// LoadFromMemory normally sets the flag, so it is also set here, or the polling
				// loop below would wait forever; if every retry failed, RawData is null and this
				// path is taken, leaving the tile with no markers.
				_loadingThreadDone = true;
			}
		});

		while (!_loadingThreadDone)
		{
			yield return null;
		}

		if (!loadOp.LoadedFromCache)
		{
			// The ETag is saved only for freshly downloaded data, and it is what the next load
			// sends as If-None-Match.
			PlayerPrefs.SetString(loadOp.CacheIdentifier, loadOp.Etag);
		}

		CreateGameObjectsForPois(renderConfig, config);
		_isLoaded = true;
	}

	private class LoadPoiDataOperation : IEnumerator
	{
		public Poi[] Data { get; private set; }
		public byte[] RawData { get; private set; }
		public bool Zipped { get; private set; }
		public string Etag { get; private set; }	
		public bool LoadedFromCache { get; private set; }
		public string CachePath { get; private set; }
		public string CacheIdentifier { get; private set; }

		private PointsOfInterestTile _tile;
		private int _retry;
		private string _layerNames;
		private IEnumerator _coroutine;

		public LoadPoiDataOperation(PointsOfInterestTile tile, string url, string apiKey)
		{
			_tile = tile;
			// For zoom 16 and index (100, 200) this gives "16/100_200.pois", used both as the
			// PlayerPrefs key and as the path under the cache folder.
			CacheIdentifier = string.Format("{0}/{1}_{2}.pois", tile.Zoom, tile.Index.x, tile.Index.y);
			// PlayerPrefs returns an empty string when no ETag is stored, which makes
			// LoadFromRemote skip the If-None-Match header.
			string etag = PlayerPrefs.GetString(CacheIdentifier);
			CachePath = System.IO.Path.Combine(PointsOfInterestManager.CachePath, CacheIdentifier);

			_coroutine = LoadFromRemote(url, apiKey, etag, CachePath);
		}

		public void Unzip()
		{
			RawData = UnzipData(RawData);
			Zipped = false;
		}

		private IEnumerator LoadFromRemote(string url, string apiKey, string cachedEtag, string cachePath)
		{
			string formatedUrl = string.Format(url, _tile.Zoom, _tile.Index.x, _tile.Index.y, apiKey);
			string loggedUrl = string.Format(url, _tile.Zoom, _tile.Index.x, _tile.Index.y, "***");
			Debug.Log("<color=fuchsia><b>PointsOfInterestTile::LoadFromRemote(" + loggedUrl + ")</b></color>");

			using (var webReq = UnityWebRequest.Get(formatedUrl))
			{
				if (!string.IsNullOrEmpty(cachedEtag) && File.Exists(cachePath))
				{
					// The header is sent only when the cache file still exists, so a deleted cache
					// forces a full download rather than a 304.
					webReq.SetRequestHeader("If-None-Match", cachedEtag);
				}

				var op = webReq.Send();
				PointsOfInterestManager.TrackTileRequested();
				yield return op;

				if (webReq.responseCode >= 400 || webReq.isError)
				{
					// _retry belongs to the operation, so nested calls share it: with NumRetries
					// 3, failures 1 to 3 retry and the fourth logs an error, which allows at most
					// four requests.
					_retry++;
					if (_retry <= NumRetries)
					{
						if (webReq.isError) Debug.LogWarningFormat("<color=red>Could not load poi tile\nerror:{0}\nresponseCode:{1}\nurl:{2}\nretry:{3}</color>", webReq.error, webReq.responseCode, loggedUrl, _retry);
						else Debug.LogWarningFormat("<color=red>Could not load poi tile\nerror:{0}\nresponseCode:{1}\nurl:{2}\nretry:{3}</color>", webReq.downloadHandler.text, webReq.responseCode, loggedUrl, _retry);
						yield return _tile.StartCoroutine(LoadFromRemote(url, apiKey, cachedEtag, cachePath));
					}
					else
					{
						if (webReq.isError) Debug.LogErrorFormat("Could not load poi tile\nerror:{0}\nresponseCode:{1}\nurl:{2}\nretry:{3}", webReq.error, webReq.responseCode, loggedUrl, _retry);
						else Debug.LogErrorFormat("Could not load poi tile\nerror:{0}\nresponseCode:{1}\nurl:{2}\nretry:{3}", webReq.downloadHandler.text, webReq.responseCode, loggedUrl, _retry);
					}
					yield break;
				}

				if (webReq.responseCode == 304)
				{
					yield return LoadCachedData(cachePath);

					// If the cache file failed to load, retry for new poi data.
					if (!LoadedFromCache)
					{
						// Retries without an ETag or cache path, so the server has to send full
						// data; the nested call fills the same properties of this operation.
						yield return _tile.StartCoroutine(LoadFromRemote(url, apiKey, null, null));
						yield break;
					}

					PointsOfInterestManager.TrackTileCached();
					yield break;
				}

				// Otherwise we have to handle new data.
				PointsOfInterestManager.TrackTileReceived();
				RawData = webReq.downloadHandler.data;
				Etag = webReq.GetResponseHeader("Etag");
				// Only a gzip Content-Encoding header sets Zipped, and then the bytes are
				// decompressed on the worker thread.
				if (webReq.GetResponseHeader("Content-Encoding") == "gzip")
				{
					Zipped = true;
				}
			}
		}

		private IEnumerator LoadCachedData(string cachePath)
		{
			Debug.Log("<color=fuchsia><b>PointsOfInterestTile::LoadCachedData(" + cachePath + ")</b></color>");
			using (var webReq = UnityWebRequest.Get("file://" + cachePath))
			{
				var op = webReq.Send();
				yield return op;

				if (webReq.isError)
				{
					Debug.LogErrorFormat("Could not load cached poi tile\nerror:{0}", webReq.error);
				}
				else
				{
					RawData = webReq.downloadHandler.data;
					// LoadedFromCache stays false on error, which makes the 304 branch fetch fresh
					// data.
					LoadedFromCache = true;
				}
			}
		}

		public bool MoveNext()
		{
			return _coroutine.MoveNext();
		}

		public void Reset()
		{
		}

		public object Current => _coroutine.Current;
	}

	private void LoadFromMemory(byte[] data)
	{
		string text = Encoding.UTF8.GetString(data, 0, data.Length);
		_pois = Parse(text);
		// The volatile write comes after _pois is assigned, so the main thread sees the parsed
		// array once it sees the flag.
		_loadingThreadDone = true;
	}

	private Poi[] Parse(string text)
	{
		try
		{
			var pois = JsonHelper.FromJsonArray<Poi>(text);
			return pois;
		}
		catch (Exception)
		{
			Debug.LogErrorFormat("Could not parse Poi Json: {0}", text);
		}

		return null;
	}

	private bool WriteCache(byte[] data, string cachePath)
	{
		try
		{
			string folder = Path.GetDirectoryName(cachePath);
			Directory.CreateDirectory(folder);
			using (FileStream sourceStream = File.Create(cachePath))
			{
				sourceStream.Write(data, 0, data.Length);
			}

			return true;
		}
		catch (Exception e)
		{
			Debug.LogException(e, this);
			return false;
		}
	}

	private static byte[] UnzipData(byte[] zipped)
	{
		using (MemoryStream compressedDataStream = new MemoryStream(zipped))
		using (GZipStream decompressesStream = new GZipStream(compressedDataStream, CompressionMode.Decompress))
		{
			byte[] buffer = new byte[4096];
			using (var unzippedDataStream = new MemoryStream())
			{
				int length;
				do
				{
					// Reads in 4096-byte chunks until Read returns 0 at the end of the stream.
					length = decompressesStream.Read(buffer, 0, 4096);
					if (length > 0)
					{
						unzippedDataStream.Write(buffer, 0, length);
					}
				} while (length > 0);

				return unzippedDataStream.ToArray();
			}
		}
	}

	private void CreateGameObjectsForPois(PoiRenderConfig renderConfig, PoiConfig[] config)
	{
		if (_pois == null)
		{
			return;
		}

		foreach (var poi in _pois)
		{
			var obj = Instantiate(renderConfig.Prefab, transform);
			// Each marker gets the first config whose label matches, or null if none does; the
			// world position comes from latitude and longitude, and its height is replaced by the
			// render config's YOffset.
			obj.Init(config.FirstOrDefault(p => p.Label == poi.label));
			Vector3 position = global::Coordinates.LatLonToPosition(poi.lat, poi.lon);
			position.y = renderConfig.YOffset;
			obj.transform.position = position;
		}
	}
}
