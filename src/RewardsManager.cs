/*
 * While enabled, listens for the daily-login RPC. For a tutorial login it logs an analytics event
 * with the day, stores the rewards and message key in RewardsPage, and switches the main menu to
 * the rewards state once no page transition is running. Other login types are only logged as
 * errors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Analytics;

public class RewardsManager : MonoBehaviour
{
    public System.Collections.Generic.List<string> PagesWhereTransitionIsAllowed = new List<string>();

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handler attached only while
        // this component is active.
        NetworkResponseManager.GetRPCEvent<RPC_PS_DailyLogin_Received>(FL_RPCTYPE.FL_RPCTYPE_PS_DAILYLOGIN_RECEIVED).GenericRPCEvent += OnDailyLoginReceived;
    }

    void OnDisable()
    {
        NetworkResponseManager.GetRPCEvent<RPC_PS_DailyLogin_Received>(FL_RPCTYPE.FL_RPCTYPE_PS_DAILYLOGIN_RECEIVED).GenericRPCEvent -= OnDailyLoginReceived;
    }

    private bool PageTransitionRequired { get; set; }

    void OnDailyLoginReceived(RPC_PS_DailyLogin_Received rpc)
    {
        switch (rpc.dayliLoginType)
        {
          // A tutorial login records the rewards in RewardsPage; the rewards screen credits each as it
          // hides it.
          case DAILYLOGIN_TYPE.TUTORIAL:
            var name = "TutorialDailyLogin";
            var properties = new Dictionary<string, object> { { "Day", rpc.day } };
            Analytics.CustomEvent(name, properties);
            RewardsPage.IsMinigame = false;
            RewardsPage.RewardData = rpc.rewards;
            RewardsPage.LocaKey = "TUTORIAL_SECOND_DAY_LOGIN_01";
            StartCoroutine(DeferredPageTransition());
          break;
          default:
            Debug.LogError(string.Format("TODO: RewardsManager::OnDailyLoginReceived for DAILYLOGIN_TYPE={0}", rpc.dayliLoginType));
          break;
        }
    }

    IEnumerator DeferredPageTransition()
    {
        // Polls once per frame until PageLoader reports no active transition, so the state change
        // does not start in the middle of another page load.
        while (PageLoader.ActiveTransition)
        {
            yield return new WaitForEndOfFrame();
        }

        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
    }
}
