// Stand-in for the engine (UnityEngine): Screen (a phone's portrait screen), SleepTimeout, Shader and Caching (kept values, no effect).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 440f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // The same name always gives the same id.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        public static void SetGlobalFloat(string name, float value) { }
    }

    public static class Caching
    {
        public static bool CleanCache() => true;
    }
}
