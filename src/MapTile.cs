/*
 * Downloads or loads from a disk cache one vector map tile, parses its features on a worker thread
 * and builds Unity meshes and child GameObjects for them on the main thread. Load fixes the tile's
 * index, bounds and size, then starts a coroutine that first runs a LoadTileDataOperation (HTTP
 * with ETag revalidation, falling back to the cache on 304), then queues parsing and mesh
 * generation on the thread pool and polls a volatile flag each frame until the worker finishes.
 * Line ends collected during filtering feed line mesh generation, and features sharing a
 * RenderConfig with merging enabled are folded into one mesh. Meshes created here are destroyed
 * with the tile.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Mapbox.VectorTile;
using Mapbox.VectorTile.Geometry;

public class MapTile : MonoBehaviour {

	private const int NumRetries = 0; //numReties number  for failed request

	public Vector2I _index;
	public int _zoom;

	private Coordinates _coordinates;
	public Vector2I Index{get{return _index;}}
	public int Zoom{get{return _zoom;}} 
	public Coordinates Coordinates { get { return _coordinates; }}

	private GPSBounds _gpsBounds;
	public GPSBounds GPSBounds {get {return _gpsBounds;}}

	private float _renderSize;
	public float RenderSize { get { return _renderSize; } }

	public bool IsLoaded {get { return _isLoaded; } }

	private bool _isLoaded = false;
    /// <summary>
    /// Set by the worker thread, either after parsing or in its exception handler, and polled each
    /// frame by LoadInternal; volatile so the main thread sees the write.
    /// </summary>
    private volatile bool _loadingThreadDone = false;

	private VectorTile _vectorTile;

	private List<Mesh> _meshes = new List<Mesh>();
	private List<MapFeatureData> _features = new List<MapFeatureData>();

	/// <summary>
	/// Maps each line endpoint in tile coordinates to the neighbouring points of every line part
	/// ending there; filled for all lines in the tile during filtering, before any line mesh is
	/// built.
	/// </summary>
	private Dictionary<Point2d<int>, List<Point2d<int>>> _lineEnds = new Dictionary<Point2d<int>, List<Point2d<int>>>();

	public class MapFeatureData
	{
		public VectorTileFeature Data;
		public RenderConfig RenderConfig;
		public MeshGenerator.MeshData[] Meshes;
	}

	/// <summary>
	/// Accumulates the features sharing one RenderConfig plus total vertex and index counts, so
	/// merged arrays can be sized once before copying.
	/// </summary>
	private class FeatureMergeData
	{
		public List<MapFeatureData> Features = new List<MapFeatureData>();
		public MapFeatureData MergedFeature = new MapFeatureData();

		public int NumIndices;
		public int NumVertices;
	}

	/// <summary>
	/// Needs Load to have run first, since the coordinates are only set there.
	/// </summary>
	public void UpdatePosition()
	{
		transform.localPosition = Coordinates.convertCoordinateToVector ();
	}

    public void Load(Vector2I index, int zoom, LayerConfig[] layers, string url, string apiKey, Dictionary<long, MapTile> idToTile)
    {
		_index = index;
		_coordinates = new Coordinates(index, zoom);

		// Bounds are taken half a tile either side of the index, e.g. index (10,20) spans tile
		// positions (9.5,19.5) to (10.5,20.5).
		Vector2Double min = Coordinates.TileToWorldPos(index.x - 0.5, index.y - 0.5, zoom);
		Vector2Double max = Coordinates.TileToWorldPos(index.x + 0.5, index.y + 0.5, zoom);
		_gpsBounds = new GPSBounds(min.x, max.x, min.y, max.y);

		_zoom = zoom;
		_renderSize = _coordinates.tileSize (zoom);

		// Everything after this happens asynchronously; IsLoaded turns true only once meshes and
		// GameObjects exist.
		StartCoroutine(LoadInternal(layers, url, apiKey, idToTile));
    }

	private IEnumerator LoadInternal(LayerConfig[] layers, string url, string apiKey, Dictionary<long, MapTile> idToTile)
    {
		// Yielding the operation lets Unity step its wrapped request coroutine until RawData, Etag
		// and the cache flags are filled in.
		var loadOp = LoadTileData(layers, url, apiKey);

		// yield until the result is available
		yield return loadOp;

		// Decompression, parsing and mesh data generation run off the main thread; only the shared
		// building-id dictionary is locked.
		ThreadPool.QueueUserWorkItem(state =>
		{
			try
			{
                if (loadOp.Zipped)
                    loadOp.Unzip ();

                LoadFromMemory (loadOp.RawData, layers, idToTile);

                if (!loadOp.LoadedFromCache)
                    WriteCache(loadOp.RawData, loadOp.CachePath);

                // Drops the parsed tile once features hold what they need.
                _vectorTile = null;
			}
            catch(System.Exception ex)
			{
				Debug.LogException(ex, this);
                // Setting the flag here too keeps the coroutine from waiting forever when parsing
                // throws; whatever features were prepared before the exception are still turned
                // into objects.
                _loadingThreadDone = true;
			}
		});

        while (!_loadingThreadDone)
			yield return null;

		// PlayerPrefs and Mesh creation use Unity APIs, so they wait until control is back on the
		// main thread.
		if (!loadOp.LoadedFromCache)
			PlayerPrefs.SetString(loadOp.CacheIdentifier, loadOp.Etag);

		CreateGameObjectsForFeatures ();
		_isLoaded = true;
	}

	private LoadTileDataOperation LoadTileData(LayerConfig[] layers, string url, string apiKey)
	{
		var loadOp = new LoadTileDataOperation (this, layers, url, apiKey);
		return loadOp;
	}
		
	private void LoadFromMemory(byte[] data, LayerConfig[] layers, Dictionary<long, MapTile> idToTile)
	{
		// load data into tile in order to parse
		_vectorTile = new VectorTile (data);

		// build mesh for all features in tile
		LoadFeatures (layers, idToTile);

        _loadingThreadDone = true;
    }

    /// <summary>
    /// Creates the cache directory as needed and overwrites any existing file; failures are logged
    /// and reported as false.
    /// </summary>
    private bool WriteCache(byte[] data, string cachePath)
    {
        try
        {
            var directory = Path.GetDirectoryName(cachePath);
            Directory.CreateDirectory(directory);

            using (var fileStream = File.Create(cachePath))
            {
                fileStream.Write(data, 0, data.Length);
            }

            return true;
        }
        catch (System.Exception ex)
        {
			Debug.LogException(ex, this);
            return false;
        }
    }
		
	private void LoadFeatures(LayerConfig[] layers, Dictionary<long, MapTile> idToTile)
	{
        // get all matching features in tile first, cach them
        foreach (var layerConfig in layers)
		{
			FilterAndPrepareFeatures (layerConfig, idToTile);
		}

		foreach (var feature in _features)
		{
			switch (feature.Data.GeometryType)
			{
				// Points are never added to the feature list, so this case does nothing.
				case GeomType.POINT:
                    break;

				case GeomType.LINESTRING:
					CreateLine (feature);
					break;

				case GeomType.POLYGON:
					CreatePolygon (feature);
					break;
			}
		}

		MergeFeatures();
	}

	private void CreateGameObjectsForFeatures()
    {
		foreach (var feature in _features)
		{
			if (feature.Meshes != null)
			{
				foreach (var mesh in feature.Meshes)
				{
					Mesh currentMesh = new Mesh ();
					currentMesh.vertices = mesh.Positions;
					currentMesh.normals = mesh.Normals;
					currentMesh.triangles = mesh.Triangles;
					_meshes.Add(currentMesh);

					CreateFeatureObject(feature, currentMesh);
				}
			}
			else
            {
				var go = CreateFeatureObject(feature, null);
				Debug.LogError("Error creating Mesh for Map Feature", go);
			}
		}
	}

	private void FilterAndPrepareFeatures(LayerConfig layerConfig, Dictionary<long, MapTile> idToTile)
	{
        VectorTileLayer tileLayer = _vectorTile.GetLayer(layerConfig.LayerName);


        // Only the layer named "buildings" goes through cross-tile de-duplication by feature id.
        bool isBuildingsLayer = layerConfig.LayerName == "buildings";

        // The layer specified in the Map Feature configuration doesn't exist in this tile's data
        if (tileLayer == null)
			return;

		// Loop through tile's features
		for (int i = 0; i < tileLayer.FeatureCount(); ++i)
        {
			var feature = tileLayer.GetFeature(i);

            // avoid duplicate buildings across adjacent tiles
            if (isBuildingsLayer)
            {
                // The dictionary is shared by tiles parsing on different pool threads, so access
                // is serialized.
                lock (idToTile)
                {
                    try
                    {
                        var id = (long)feature.GetValue ("id");

                        MapTile prevTile = null;
                        // A building already claimed by a non-null tile is skipped here; the first
                        // tile to register an id keeps it.
                        if(idToTile.TryGetValue(id, out prevTile))
                        {
                            if(prevTile != null)
                                continue;
                        }
                        
                        // Registration happens before the geometry and filter checks, so an id is
                        // claimed even if this feature is later dropped.
                        idToTile [id] = this;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
                       
			// Is this the type of feature we're looking for? Point, Line, or Polygon
			switch (feature.GeometryType)
			{
				case GeomType.POINT:
					if (!layerConfig.Points)
						continue;
					break;

				case GeomType.LINESTRING:
					if (!layerConfig.Lines)
						continue;
					break;

				case GeomType.POLYGON:
					if (!layerConfig.Polygons)
						continue;
					break;
			}
			
			// Features matching no filter configuration and failing the default filters get null
			// and are dropped.
			RenderConfig renderConfig = FindRenderConfig(feature, layerConfig);

			if (renderConfig != null)
			{
				MapFeatureData featureData = new MapFeatureData 
				{ 
					Data = feature, 
					RenderConfig = renderConfig 
				};

				if (feature.GeometryType != GeomType.POINT)
                {
					_features.Add(featureData);

					// special case to handle merging of line ends
					if (feature.GeometryType == GeomType.LINESTRING)
                    {
						// Each part registers both ends: for points A,B,C the entries are A→B and
						// C→B, so parts need at least two points.
						var line = feature.Geometry<int>();
						foreach (var part in line)
                        {
							RegisterLineEnd(part[0], part[1]);
							RegisterLineEnd(part[part.Count - 1], part[part.Count - 2]);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Several lines may share an endpoint, so each key holds a list of neighbour points.
	/// </summary>
	private void RegisterLineEnd(Point2d<int> point, Point2d<int> nextPoint)
    {
		List<Point2d<int>> entries;
		if (!_lineEnds.TryGetValue (point, out entries))
        {
			entries = new List<Point2d<int>> ();
			_lineEnds [point] = entries;
		}

		entries.Add (nextPoint);
	}

	private object GetPropertyValue(string property, VectorTileFeature feature)
	{
		try
		{
			return feature.GetValue (property);
		} 
		catch(System.Exception)
		{
			return null;
		}
	}

	private int FindPropertyTag(string property, VectorTileLayer layer)
	{
		return layer.Keys.IndexOf (property);
	}

	/// <summary>
	/// Vector tile tags alternate key and value indices, so the entry after the key's position
	/// indexes the layer's value table.
	/// </summary>
	private object GetPropertyValueTag(int propertyTag, VectorTileFeature feature)
	{
		var index = feature.Tags.IndexOf (propertyTag);
		return feature.Layer.Values [feature.Tags [index + 1]];
	}

	/// <summary>
	/// Configs are tried in array order and the first match wins, so more specific filters belong
	/// earlier.
	/// </summary>
	private RenderConfig FindRenderConfig(VectorTileFeature feature, LayerConfig layerConfig)
	{
		foreach (var filterConfig in layerConfig.Configs)
		{
			if (CheckFilters (feature, filterConfig.Filters))
				return filterConfig.RenderConfig;
		}

		// if none of the filter configurations match, check default render config
		if (CheckFilters (feature, layerConfig.Default.Filters))
			return layerConfig.Default.RenderConfig;

		return null;
	}

	/// <summary>
	/// All filters must pass. A value that is missing or not a string stays null: exclude filters
	/// then pass, include filters fail. An empty filter array returns true.
	/// </summary>
	public static bool CheckFilters(VectorTileFeature feature, MapFilter[] filters)
	{
		foreach (var filter in filters) 
		{
			string propertyValue = null;
			try
			{
				propertyValue = (string)feature.GetValue (filter.Property);
			}
			catch(System.Exception)
			{
				/* if the property doesn't exist, leave it null
				 * and just respect the default filter exclude setting
				 */
			}

			if (filter.Exclude == true)
			{
				// If there is an 'excluded' property that matches in the array of filter values, exit and continue to the next filter configuration
				if (propertyValue != null && System.Array.Exists(filter.Values, x => x == propertyValue))
					return false;
			}
			else
			{
				if (propertyValue == null || !System.Array.Exists(filter.Values, x => x == propertyValue))
					return false;
			}
		}

		return true;
	}
		
	private void CreateLine(MapFeatureData feature)
	{
		var renderConfig = feature.RenderConfig;
		var points = feature.Data.Geometry<int>();
		// One mesh per line part, built with the tile-wide line-end map.
		feature.Meshes = new MeshGenerator.MeshData[points.Count];

		for (int i = 0; i < points.Count; ++i)
		{
			var meshData = MeshGenerator.CreateLineMesh(this, points[i],
				renderConfig.LineWidth, 
				renderConfig.GenerateOutlines ? renderConfig.OutlineWidth : 0,
				_lineEnds);

			feature.Meshes[i] = meshData;
		}
	}
		
	private void CreatePolygon(MapFeatureData feature)
    {
		var renderConfig = feature.RenderConfig;
		var points = feature.Data.Geometry<int>();
	
		// A triangulation failure is logged and leaves Meshes null, which later produces an empty
		// object and an error log.
		try
		{
            feature.Meshes = MeshGenerator.GetTriangulatedMeshes(this, points,
                renderConfig.PolygonHeight, renderConfig.PolygonHeight != 0, feature.RenderConfig);
		}
		catch(System.Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	private GameObject CreateFeatureObject(MapFeatureData feature, Mesh mesh)
	{
		string featureName = string.Empty;

		// Create the new feature GameObject
		System.Type[] types = { typeof(MeshFilter), typeof(MeshRenderer) };
		GameObject go = new GameObject(featureName, types);
		go.layer = gameObject.layer;

		// Parent it to the tile GameObject
		go.transform.SetParent(transform, false);
		// YOffset lifts the feature along Y relative to the tile.
		go.transform.localPosition = new Vector3(0, feature.RenderConfig.YOffset, 0);
		
		// set mesh
		MeshFilter mf = go.GetComponent<MeshFilter>();
		mf.sharedMesh = mesh;

		if (feature.RenderConfig.GenerateOutlines)
        {
			// set outline object (only works for polygons at the time being)
			GameObject outline = new GameObject(featureName, types);
			outline.layer = gameObject.layer;
			outline.transform.SetParent(go.transform, false);
			outline.transform.localPosition = new Vector3(0, feature.RenderConfig.OutlineZOffset, 0);
			mf = outline.GetComponent<MeshFilter>();
			mf.sharedMesh = mesh;

			Renderer renderer = outline.GetComponent<Renderer>();
			renderer.receiveShadows = feature.RenderConfig.ReceiveShadows;

			if (feature.RenderConfig.OutlineMaterial)
				renderer.sharedMaterial = feature.RenderConfig.OutlineMaterial;

            if (!feature.RenderConfig.CastShadows)
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

		SetupFeatureObject (go, feature);

		return go;
	}

	private void SetupFeatureObject(GameObject go, MapFeatureData feature)
    {
		var renderConfig = feature.RenderConfig;

		Renderer regularRenderer = go.GetComponent<Renderer>();
		regularRenderer.receiveShadows = renderConfig.ReceiveShadows;

		if (renderConfig.Material)
			regularRenderer.sharedMaterial = renderConfig.Material;

        // With outlines on, only the outline child can cast shadows.
        if (!renderConfig.CastShadows || feature.RenderConfig.GenerateOutlines)
            regularRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

		SetupDebugFeatureObject (go, feature);
	}

	private void SetupDebugFeatureObject(GameObject go, MapFeatureData feature)
	{
		if (feature.Data == null)
			return;
	}

	private void MergeFeatures()
	{
		/*
		 * Merge meshes of features that have the same render config
		 * For this to work, they have to share the same material
		 */

		// find features with matching render config
		Dictionary<RenderConfig, FeatureMergeData> mergeFeatures = new Dictionary<RenderConfig, FeatureMergeData>();
		// Point features and configs without MergeObjects keep their own objects.
		foreach (var feature in _features)
		{
			if (feature.Data.GeometryType == GeomType.POINT)
				continue;
			
			if (!feature.RenderConfig.MergeObjects)
				continue;

			FeatureMergeData data;
			if (!mergeFeatures.TryGetValue (feature.RenderConfig, out data))
			{
				data = new FeatureMergeData ();
				data.MergedFeature.Meshes = new MeshGenerator.MeshData[] { new MeshGenerator.MeshData () };
				data.MergedFeature.RenderConfig = feature.RenderConfig;
				mergeFeatures [feature.RenderConfig] = data;
			}
			
			data.Features.Add (feature);
			foreach (var mesh in feature.Meshes)
			{
				// Example: meshes of 4 vertices/6 indices and 3 vertices/3 indices total 7
				// vertices and 9 indices for the merged arrays.
				data.NumIndices += mesh.Triangles.Length;
				data.NumVertices += mesh.Positions.Length;
			}
		}

		foreach (var kv in mergeFeatures)
		{
			FeatureMergeData mergeData = kv.Value;
			MeshGenerator.MeshData mergedMeshData = mergeData.MergedFeature.Meshes [0];

			mergedMeshData.Positions = new Vector3[mergeData.NumVertices];
			mergedMeshData.Triangles = new int[mergeData.NumIndices];

			// Merge features
			int vertexOffset = 0;
			int indexOffset = 0;
			foreach (var feature in mergeData.Features)
			{
				// remove from global features
				_features.Remove (feature);

				foreach (var meshData in feature.Meshes)
				{
					// Positions
					meshData.Positions.CopyTo (mergedMeshData.Positions, vertexOffset);

					// Normals
					if (meshData.Normals != null)
					{
						// Normals are allocated on the first mesh that has them; slots of meshes
						// without normals remain zero vectors.
						if (mergedMeshData.Normals == null)
							mergedMeshData.Normals = new Vector3[mergeData.NumVertices];

						meshData.Normals.CopyTo (mergedMeshData.Normals, vertexOffset);
					}

					// Triangles
					for (int i = 0; i < meshData.Triangles.Length; ++i)
						mergedMeshData.Triangles [indexOffset + i] = meshData.Triangles [i] + vertexOffset;

					vertexOffset += meshData.Positions.Length;
					indexOffset += meshData.Triangles.Length;
				}
			}

			// Create meshes from final data
			_features.Add (mergeData.MergedFeature);
		}
	}
		
	/// <summary>
	/// Meshes are owned by this tile, so they are destroyed with it.
	/// </summary>
	void OnDestroy()
	{
		foreach (var mesh in _meshes)
			Destroy (mesh);

		_meshes.Clear ();
	}

	private static byte[] UnzipData(byte[] zipped)
	{
		using (MemoryStream ms = new MemoryStream (zipped))
        {
			using (GZipStream gZipFile = new GZipStream (ms, CompressionMode.Decompress))
            {
				// Reads 4 KB chunks until the stream returns zero bytes.
				byte[] byteArray = new byte[4 * 1024];
				using (var ms2 = new MemoryStream ())
                {
					int bytesRead = 0;
					do
                    {
						bytesRead = gZipFile.Read (byteArray, 0, 4 * 1024);
						if (bytesRead > 0)
							ms2.Write (byteArray, 0, bytesRead);
					} while (bytesRead > 0);
					
					return ms2.ToArray ();
				}
			}
		}
	}

    /// <summary>
    /// Unity drives this as a nested coroutine: MoveNext and Current delegate to the request
    /// coroutine, and Reset does nothing.
    /// </summary>
    private class LoadTileDataOperation : IEnumerator
    {
        MapTile _tile;
        private int _retry;
        private string _layerNames;

        public byte[] RawData { get; private set; }
        public bool Zipped { get; private set; }
        public string Etag { get; private set; }
        public bool LoadedFromCache { get; private set; }
        public string CachePath { get; private set; }
        public string CacheIdentifier { get; private set; }

        IEnumerator _coroutine;

		public LoadTileDataOperation(MapTile tile, LayerConfig[] layers, string url, string apiKey)
        {
            _tile = tile;

            _layerNames = "all";
			
            // With zoom 15 and index (5,7) the identifier is "all/15/5_7.mvt"; it serves as both
            // the PlayerPrefs ETag key and the path under the cache directory.
            CacheIdentifier = string.Format("{0}/{1}/{2}_{3}.mvt", _layerNames, tile.Zoom, tile.Index.x, tile.Index.y);

            var etag = PlayerPrefs.GetString(CacheIdentifier);
            CachePath = Path.Combine(MapManager.CachePath, CacheIdentifier);
			
			_coroutine = LoadFromRemote(layers, url, apiKey, etag, CachePath);
        }

        public void Unzip()
        {
            RawData = UnzipData (RawData);
            Zipped = false;
        }

        private IEnumerator LoadFromRemote(LayerConfig[] layers, string url, string apiKey, string cachedEtag, string cachePath)
        {
            // The url template takes layers, zoom, x, y and API key as {0}..{4}; the logged copy
            // masks the key with "***".
            var formatedUrl = string.Format(url, _layerNames, _tile.Zoom, _tile.Index.x, _tile.Index.y, apiKey);
            var loggedUrl = string.Format(url, _layerNames, _tile.Zoom, _tile.Index.x, _tile.Index.y, "***");


			Debug.Log("<color=fuchsia><b>MapTile::LoadFromRemote(" + loggedUrl + ")</b></color>");

			using (var webReq = UnityWebRequest.Get (formatedUrl))
			{
				// Revalidation is only asked for when both a stored ETag and the cached file
				// exist.
				if (!string.IsNullOrEmpty (cachedEtag) && File.Exists (cachePath))
					webReq.SetRequestHeader ("If-None-Match", cachedEtag);

				var op = webReq.Send ();
				MapManager.TrackTileRequested ();

				yield return op;

				if (webReq.isError)
				{
					_retry += 1;
					if (_retry <= 0)
					{
						Debug.LogWarningFormat ("<color=red>Could not load map tile\nerror:{0}\nresponseCode:{1}\nurl:{2}\nretry:{3}</color>", 
							webReq.error, webReq.responseCode, loggedUrl, _retry);
						yield return _tile.StartCoroutine (LoadFromRemote (layers, url, apiKey, cachedEtag, cachePath));
					} 
					else
					{
						Debug.LogErrorFormat ("Could not load map tile\nerror:{0}\nresponseCode:{1}\nurl:{2}\nretry:{3}",
							webReq.error, webReq.responseCode, loggedUrl, _retry);
					}
				}
				else
				{
					// 304 means the cached file is still current, so the data comes from disk
					// instead.
					if (webReq.responseCode == 304)
					{
						// no tile changes since we've got it cached
						yield return LoadCachedData (cachePath);

						if (!LoadedFromCache)
						{
							// If reading the cache fails, the request is repeated with no ETag, so
							// the server sends the full tile.
							yield return _tile.StartCoroutine (LoadFromRemote (layers, url, apiKey, null, null));
						} 
						else
							MapManager.TrackTileCached ();
					} 
					else
					{
						MapManager.TrackTileReceived ();
						RawData = webReq.downloadHandler.data;
						Etag = webReq.GetResponseHeader ("Etag");

						// Gzip bodies are kept compressed here and unzipped later on the worker
						// thread.
						if (webReq.GetResponseHeader ("Content-Encoding") == "gzip")
							Zipped = true;
					}
				}
			}
        }

		private IEnumerator LoadCachedData(string cachePath)
        {
			Debug.Log("<color=fuchsia><b>MapTile::LoadCachedData(" + cachePath + ")</b></color>");

            using (var webReq = UnityWebRequest.Get("file://" + cachePath))
            {
                var op = webReq.Send();
                yield return op;

                if (webReq.isError)
                {
                    Debug.LogErrorFormat("Could not load cached map tile\nerror:{0}", webReq.error);
                }
                else
                {
                    RawData = webReq.downloadHandler.data;
                    LoadedFromCache = true;
                }
            }
        }

        #region IEnumerator implementation

        public bool MoveNext()
        {
            return _coroutine.MoveNext();
        }

        public void Reset()
        {
        }

        public object Current
        {
            get
            {
                return _coroutine.Current;
            }
        }

        #endregion
    }
}
