// Stand-in for the engine (UnityEngine): Time, from the real clock; scaled time stands still at timeScale 0.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount;
    }
}
