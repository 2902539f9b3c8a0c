// Stand-in for the engine (UnityEngine): Input — no pointer or touch input; the device position comes from the typed `gps` command
// (`gps off` makes the location service fail).
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public float verticalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }

    public class LocationService
    {
        internal static bool hasFix, off;
        internal static LocationInfo fix;
        LocationServiceStatus m_status;
        /// <summary>
        /// Always true here; the engine reports whether the user has allowed location access.
        /// </summary>
        public bool isEnabledByUser => true;
        public LocationServiceStatus status
        {
            get
            {
                if (m_status == LocationServiceStatus.Initializing && hasFix) m_status = LocationServiceStatus.Running;
                // `gps off`: a started service fails until the next `gps LAT LON`.
                return off && m_status != LocationServiceStatus.Stopped ? LocationServiceStatus.Failed : m_status;
            }
        }
        public LocationInfo lastData => fix;
        public void Start() => Start(10f, 10f);
        public void Start(float desiredAccuracyInMeters) => Start(desiredAccuracyInMeters, 10f);
        /// <summary>
        /// Both arguments are ignored: a fix set by `gps` is reported with its fixed accuracy,
        /// whatever accuracy or update distance was asked for.
        /// </summary>
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { if (m_status != LocationServiceStatus.Running) m_status = LocationServiceStatus.Initializing; }
        public void Stop() => m_status = LocationServiceStatus.Stopped;
        internal static void Set(float lat, float lon)
        {
            fix = new LocationInfo { latitude = lat, longitude = lon, horizontalAccuracy = 5f, verticalAccuracy = 5f, timestamp = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 };
            hasFix = true;
            off = false;
        }
    }

    public static class Input
    {
        public static LocationService location { get; internal set; } = new LocationService();
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
        public static float GetAxis(string axisName) => 0f;
        public static bool multiTouchEnabled { get; set; } = true;
    }
}
