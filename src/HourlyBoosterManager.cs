/*
 * Tracks the countdown to the next hourly booster. Booster data arrives with the client database
 * RPC and with booster update RPCs. Each time, UpdateBoosterData stores it, derives when the last
 * booster was given and restarts a one-second repeating tick. The tick recomputes the seconds left
 * and raises EventBoosterTimeUpdate with the formatted time. A booster update RPC also fills the
 * reward page data and switches the main menu to REWARDS once no page transition is running.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class HourlyBoosterManager : SingletonMonobehaviour<HourlyBoosterManager>
{
    public delegate void BoosterTimeUpdateDelegate( string formattedTime );
    public static event BoosterTimeUpdateDelegate EventBoosterTimeUpdate =
        ( string formattedTime ) => { };

    public delegate void BoosterUpdateDelegate( bool isInit );
    public static event BoosterUpdateDelegate EventBoosterUpdate = ( bool isInit ) => { };

    public static int nextBoosterIn { get; private set; }
    private static DateTime _lastBoosterTime;

    /// <summary>
    /// Read from the shared client database, so it is only meaningful after that RPC has arrived.
    /// </summary>
    public static bool boosterIsFull
    {
        get
        {
            RPC_DATA_HourlyBooster data = RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster;
            return data.mAvailableCount >= data.mMaxCount;
        }
    }

    protected override void Init()
    {
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(
                FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT
        ).GenericRPCEvent += OnClientDatabaseInit;

        NetworkResponseManager.GetRPCEvent<RPC_PS_HourlyBooster_Update>(
            FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_UPDATE
        ).GenericRPCEvent += OnBoosterUpdate;
    }

//// INTERNAL ///////////////////////////////////////////////////////////////////

    private void UpdateBoosterTime()
    {
        // skip update if booster is full
        if (boosterIsFull) return;

        // check if currently a booster is available, if so refresh UI anyway
        if (_lastBoosterTime.AddSeconds(RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mCooldown).CompareTo(DateTime.Now) <= 0)
        {
            // Reached once the cooldown since the last booster has run out. Besides the time text,
            // EventBoosterUpdate is raised with false.
            nextBoosterIn = (int) RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mCooldown - 
                            (int) DateTime.Now.Subtract(_lastBoosterTime).TotalSeconds;
            EventBoosterTimeUpdate.Invoke(Utility.FormatTime(nextBoosterIn, true));
            EventBoosterUpdate.Invoke(false);
        }
        else
        {
            nextBoosterIn = (int) RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mCooldown - (int) DateTime.Now.Subtract(_lastBoosterTime).TotalSeconds;
            EventBoosterTimeUpdate.Invoke(Utility.FormatTime(nextBoosterIn, true));
        }
    }

//// CALLBACKS //////////////////////////////////////////////////////////////////

    private static void OnClientDatabaseInit( RPC_LS_ClientDatabaseInit rpc )
    {
        UpdateBoosterData(rpc.playerData.mHourlyBooster);
    }

    public static void UpdateBoosterData(RPC_DATA_HourlyBooster data)
    {
        // Cancelling first keeps a single repeating tick when this is called again, instead of
        // stacking ticks. The tick is scheduled by method name, so renaming UpdateBoosterTime
        // breaks it.
        SingletonMonobehaviour<HourlyBoosterManager>.Instance.CancelInvoke("UpdateBoosterTime");
        SingletonMonobehaviour<HourlyBoosterManager>.Instance.InvokeRepeating("UpdateBoosterTime", 0f, 1f);
        RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster = data;
        nextBoosterIn = (int)data.mNextAvailableInSec;
        // The elapsed part of the cooldown is split into minutes and seconds. Example: a cooldown
        // of 3600 with 600 seconds left gives 3000, so TimeSpan(0, 50, 0) places the last booster
        // 50 minutes ago. Ten seconds later the tick computes 3600 - 3010 = 590.
        _lastBoosterTime = System.DateTime.Now.Subtract(
                new TimeSpan(0, (int) ((data.mCooldown - data.mNextAvailableInSec) / 60),
                (int) ((data.mCooldown - data.mNextAvailableInSec) % 60))
            );
    }

    private static void OnBoosterUpdate( RPC_PS_HourlyBooster_Update rpc )
    {
        // update locally
        UpdateBoosterData(rpc.mHourlyBooster);

        // prepare for reward screen
        RewardsPage.IsMinigame = false;
        // Static fields that the rewards page reads once the REWARDS state is entered.
        RewardsPage.RewardData = rpc.rewards;
        RewardsPage.LocaKey = null;
        MainMenuHolder.Instance.SetHolderActive(false);

        // start PageTransition
        SingletonMonobehaviour<HourlyBoosterManager>.Instance.StartCoroutine(DeferredPageTransition());
    }

    /// <summary>
    /// Polls at each end of frame until no page transition is active, so the switch to REWARDS
    /// never starts during one.
    /// </summary>
    private static IEnumerator DeferredPageTransition()
    {
        while (PageLoader.ActiveTransition)
        {
            yield return new WaitForEndOfFrame();
        }
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
    }

    /// <summary>
    /// cleanup method
    /// </summary>
    protected override void CleanUp()
    {
        // Stops the repeating tick before the RPC handlers are removed.
        CancelInvoke();

        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(
               FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT
        ).GenericRPCEvent -= OnClientDatabaseInit;

        NetworkResponseManager.GetRPCEvent<RPC_PS_HourlyBooster_Update>(
            FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_UPDATE
        ).GenericRPCEvent -= OnBoosterUpdate;
    }
}
