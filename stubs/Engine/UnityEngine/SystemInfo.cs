// Stand-in for the engine (UnityEngine): SystemInfo, the device the game runs on (here, this machine).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => System.Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }
}
