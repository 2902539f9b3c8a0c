using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Shared helpers: the connection mode of the version server, the device id, logging, time
/// formatting and the colour tables set in the inspector. Sends and receives read rpcDebug on the
/// Instance, so it must exist before the first RPC.
/// </summary>
public class Utility : SingletonMonobehaviour<Utility>
{
    /// <summary>
    /// A threshold of the currency cap: from percentage (0 to 100) of the cap on, the amount is
    /// drawn in color.
    /// </summary>
    [Serializable]
    public class CapReachingColor
    {
        public float percentage;
        public Color color;
    }

    /// <summary>
    /// Read by the version server's connection in its Awake; every other server follows the
    /// addresses the version server sends.
    /// </summary>
    public static CONNECTION_MODE connectToServer;

    public static readonly DateTime UnixTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Logs every RPC sent and received with its data.
    /// </summary>
    public bool rpcDebug;

    /// <summary>
    /// Indexed by set colour id.
    /// </summary>
    public Color[] ResourceColorTypes;

    /// <summary>
    /// [0] while duplicates are still missing, [1] once enough are there.
    /// </summary>
    public Color[] FusionProgressColorTypes;

    public CapReachingColor[] CapReachingColors;

    /// <summary>
    /// Made once per install and kept in the saved prefs, so it stays the same across starts.
    /// </summary>
    public static string deviceId
    {
        get
        {
            if (!ObscuredPrefs.HasKey("deviceId"))
            {
                ObscuredPrefs.SetString("deviceId", Guid.NewGuid().ToString());
            }
            return ObscuredPrefs.GetString("deviceId");
        }
    }

    public static void Debug(string message, LogType type = LogType.Log)
    {
        switch (type)
        {
            case LogType.Error:
            case LogType.Assert:
            case LogType.Exception:
                UnityEngine.Debug.LogError(message);
                break;
            case LogType.Warning:
                UnityEngine.Debug.LogWarning(message);
                break;
            default:
                UnityEngine.Debug.Log(message);
                break;
        }
    }

    /// <summary>
    /// Countdown text. With alwaysShowHours "HH:MM:SS", e.g. 75 gives "00:01:15"; without it the
    /// hours are left out below one hour ("01:15"). Hours are not wrapped at a day, and a time that
    /// has run out shows as zero.
    /// </summary>
    public static string FormatTime(int seconds, bool alwaysShowHours = true)
    {
        TimeSpan time = TimeSpan.FromSeconds(Mathf.Max(0, seconds));
        if (alwaysShowHours || time.TotalHours >= 1)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
        return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

    /// <summary>
    /// Unix seconds as the device's local time.
    /// </summary>
    public static DateTime TimeStampToDateTime(int timeStamp)
    {
        return UnixTimeStart.AddSeconds(timeStamp).ToLocalTime();
    }
}
