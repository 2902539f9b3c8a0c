using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fetches the points of interest of map tiles from a remote service.
/// Requests run as coroutines on a lazily created Coala instance.
/// </summary>
public class Coala : MonoBehaviour
{
    /// <summary>
    /// Unity's overloaded == also treats a destroyed component as null, so a lost instance is
    /// rebuilt on the next access.
    /// </summary>
    private static Coala _instance;
    public static Coala Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("Coala");
                _instance = obj.AddComponent<Coala>();
            }

            return _instance;
        }
    }

    private static bool _debug = true;

    private const string ApiKey = "YOUR_API_KEY";

    /// <summary>
    /// The service's address, a setting like the map's URL; the start points it at this machine.
    /// </summary>
    public static string ServerAddress = "http://coala-server.example:25000";

    [System.Serializable]
    public struct Poi
    {
        public string label;
        public float lon;
        public float lat;
    }

    /// <summary>
    /// The request starts at once; yield on the returned action, and Result stays default until the
    /// coroutine reaches its last step.
    /// </summary>
    public static CoalaAction<Poi[]> GetPois(Vector2I index)
    {
        CoalaAction<Poi[]> _action = new CoalaAction<Poi[]>();
        return _action.Run(GetPois(index, _action));
    }

    /// <summary>
    /// Request the points of interest of a map tile by index.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="result"></param>
    private static System.Collections.IEnumerator GetPois(
        Vector2I index,
        CoalaAction<Poi[]> result)
    {
        float time_start = Time.time;

        string request_url =
            $"{ServerAddress}/coala?zoom=14&tile_x={index.x}&tile_y={index.y}&format=JSON&&api_key={ApiKey}&content=poi";
        // The logs use this copy, with the key masked.
        string log_url = request_url.Replace(ApiKey, "***");

        Debug.Log("Coala::RequestArea: start area request to\n" + log_url);

        UnityWebRequest request = UnityWebRequest.Get(request_url);
        yield return request.Send();

        // Time.time is in seconds: 0.25 s elapsed logs as 250ms, and the uint cast drops any
        // fraction.
        Debug.Log("Coala::RequestArea: finished (needed " + (uint)((Time.time - time_start) * 1000.0f) + "ms");

        if (request.isError)
        {
            Debug.LogError("Error requesting area:\n " + request.error + " \nGenerate random MapArea for index: " + index + "\n Url: " + log_url);
            yield break;
        }

        string data = request.downloadHandler.text;

        if (_debug)
        {
            Debug.Log(data);
        }
        var pois = JsonHelper.FromJsonArray<Poi>(data);

        result.Result = pois;
    }

    public class JsonHelper
    {
        public static T[] FromJsonArray<T>(string json)
        {
            // JsonUtility cannot parse a top-level array, so [..] is wrapped as { "array": [..]}
            // to fit Wrapper<T>.
            string newJson = string.Format("{{ \"array\": {0}}}", json);
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
            return wrapper.array;
        }

        [Serializable]
        private class Wrapper<T>
        {
            public T[] array;
        }
    }

    /// <summary>
    /// Yields once on the coroutine started by Run, so a caller waits for it to finish; Reset is
    /// forwarded to the wrapped coroutine. Run must come first, because _coroutine is null until then.
    /// </summary>
    public class CoalaAction<TResult> : System.Collections.IEnumerator
    {
        public TResult Result { get; set; }

        private System.Collections.IEnumerator _coroutine;
        private Coroutine _running;
        private bool _waited;

        public CoalaAction<TResult> Run(System.Collections.IEnumerator target)
        {
            _running = Coala.Instance.StartCoroutine(_coroutine = target);
            return this;
        }

        public object Current
        {
            get
            {
                return _running;
            }
        }

        public bool MoveNext()
        {
            if (_waited)
            {
                return false;
            }
            _waited = true;
            return true;
        }

        public void Reset()
        {
            _coroutine.Reset();
        }
    }
}
