// Stand-in for the engine's ads service (UnityEngine.Advertisements): an ad is ready once initialized, shows nothing and finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        public static bool testMode { get; set; }
        public static bool isShowing => false;

        /// <summary>
        /// Ignores gameId, which Unity Ads sends to its service.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.testMode = testMode;
            _initialized = true;
        }

        public static bool IsReady() => _initialized;
        /// <summary>
        /// Ignores placementId; Unity Ads checks each placement separately.
        /// </summary>
        public static bool IsReady(string placementId) => _initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: ad " + (placementId ?? "(default)") + " watched");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
