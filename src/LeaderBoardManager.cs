using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Season countdown and refresh gate of the leaderboard. The server sends no season end: a season
/// is a calendar month (UTC) and ends at midnight UTC on the first of the next month. Once started
/// by UpdateNextSeasonTime, the remaining time is sent every second (Utility.FormatTime). The
/// current leaderboard may be asked for again mLeaderboardUpdateRateInSec seconds (from the client
/// database) after the last request.
/// </summary>
public static class LeaderBoardManager
{
    public delegate void TimeUntilSeasonEndDelegate(string formattedTime);
    public static event TimeUntilSeasonEndDelegate EventTimeUntilSeasonEndUpdate = (string formattedTime) => { };

    private static DateTime _seasonEnd;
    private static DateTime _lastRequest = DateTime.MinValue;
    private static MonoBehaviour _countdownHost;

    /// <summary>
    /// Setting false marks a request as sent now; setting true lifts the wait at once.
    /// </summary>
    public static bool leaderBoardUpdatePossible
    {
        get { return DateTime.UtcNow >= _lastRequest.AddSeconds(RPC_LS_ClientDatabaseInit.instance.mLeaderboardUpdateRateInSec); }
        set { _lastRequest = value ? DateTime.MinValue : DateTime.UtcNow; }
    }

    public static void UpdateNextSeasonTime()
    {
        DateTime now = DateTime.UtcNow;
        _seasonEnd = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1);
        SendTimeUntilSeasonEnd();

        // The countdown runs on the game initializer and starts again if that object was replaced.
        if (_countdownHost == null)
        {
            _countdownHost = SingletonMonobehaviour<GameInitializer>.Instance;
            _countdownHost.StartCoroutine(Countdown());
        }
    }

    private static IEnumerator Countdown()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            SendTimeUntilSeasonEnd();
        }
    }

    private static void SendTimeUntilSeasonEnd()
    {
        EventTimeUntilSeasonEndUpdate(Utility.FormatTime((int)(_seasonEnd - DateTime.UtcNow).TotalSeconds));
    }
}
