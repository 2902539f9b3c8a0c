// Stand-in for the engine (UnityEngine): Application (log event, platform facts, data folders, OpenURL) and NetworkReachability.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Raised for every Debug.Log*, on the thread that logged.
        public static event LogCallback logMessageReceivedThreaded;
        [ThreadStatic] static bool inLogHandler;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceivedThreaded;
            if (handler == null || inLogHandler) return;
            inLogHandler = true;
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { Console.Out.WriteLine("EXCEPTION: in log handler: " + e); }
            finally { inLogHandler = false; }
        }

        // The game is a phone client.
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// These are fixed strings here, where Unity reports the version and bundle identifier set
        /// for the build.
        /// </summary>
        public static string version => "1.0.0";
        public static string identifier => "com.example.client";
        /// <summary>
        /// This is always the local network here, where Unity reports the device's current
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        static string dataPath;

        // GAME_DATA_PATH, else a folder under the user's home; created when missing.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client");
                    Directory.CreateDirectory(p);
                    dataPath = p;
                }
                return dataPath;
            }
        }

        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName;

        /// <summary>
        /// This only prints the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }
}
