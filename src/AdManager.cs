/*
 * Shows Unity ads and passes a finished view on to listeners and the server. The server's purchase
 * confirmation for that reward then opens the rewards page. ShowAd disables the game page buttons,
 * and AdCallbackhandler re-enables them whatever the result. On Finished it raises EventRewarding
 * and sends a reward request. OnAdvertisementReward handles the answering bought message: it
 * stores the rewards on RewardsPage and switches the main menu to REWARDS once page transitions
 * have ended.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : SingletonMonobehaviour<AdManager>
{
	#region Members
	[SerializeField]
	private string _iosGameId = string.Empty;
	[SerializeField]
	private string _androidGameId = string.Empty;
	#endregion Members

	#region Events
	public delegate void Rewarding();
	public static event Rewarding EventRewarding;
	#endregion Events

	#region initialisation
	protected override void Init()
	{
		// Initializes with the Android game id and the SDK's own test-mode flag.
		Advertisement.Initialize(_androidGameId, Advertisement.testMode);
		NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent += OnAdvertisementReward;
	}

	protected override void CleanUp()
	{
		NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent -= OnAdvertisementReward;
	}
	#endregion initialisation

	#region methods
	public void ShowAd(string zone = "")
	{
		// An empty zone becomes null so the SDK uses its default placement.
		if (string.Equals(zone, string.Empty))
		{
			zone = null;
		}

		ShowOptions options = new ShowOptions
		{
			resultCallback = AdCallbackhandler
		};

		// When no ad is ready nothing happens and the buttons stay enabled.
		if (Advertisement.IsReady(zone))
		{
			SingletonMonobehaviour<RadarPage>.Instance.GamePage.SetButtonInteractability(false);
			Advertisement.Show(zone, options);
		}
	}

	public bool AdsReady
	{
		get
		{
			return Advertisement.IsReady();
		}
	}

	private void AdCallbackhandler(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("Ad Finished. Rewarding player...");
				// Local listeners run before the reward request is sent to the server.
				EventRewarding.Invoke();
				RPC_PS_GetAdvertiseReward rpc = new RPC_PS_GetAdvertiseReward(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
				LIVE_TCP_Connection_PS.instance.SendToPS(rpc, true);
				break;
			case ShowResult.Skipped:
				Debug.Log("Ad skipped. Son, I am dissapointed in you");
				break;
			case ShowResult.Failed:
				Debug.Log("I swear this has never happened to me before");
				break;
		}
		// Runs for finished, skipped and failed results alike, undoing the button lock from
		// ShowAd.
		SingletonMonobehaviour<RadarPage>.Instance.GamePage.SetButtonInteractability(true);
	}
	#endregion methods

	#region Coroutine

	private System.Collections.IEnumerator WaitForAd()
	{
		// Pauses game time while an ad shows and restores the earlier scale afterwards; the first
		// yielded frame lets the ad begin.
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		yield return null;
		while (Advertisement.isShowing)
		{
			yield return null;
		}
		Time.timeScale = currentTimeScale;
	}

	#endregion Coroutine

	#region Methods

	private void OnAdvertisementReward(RPC_SS_Buyed rpc)
	{
		// Only confirmations for ad rewards are handled; other shop data types are ignored.
		if (rpc.mRewardForShopData == FL_SHOP_DATA_TYPE.UNITY_ADDS)
		{
			RewardsPage.IsMinigame = false;
			RewardsPage.RewardData = rpc.rewards;
			RewardsPage.LocaKey = null;
			MainMenuHolder.Instance.SetHolderActive(false);
			SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(DeferredPageTransition());
		}
	}

	private System.Collections.IEnumerator DeferredPageTransition()
	{
		// Polls at the end of each frame until no page transition is active, and only then changes
		// the state.
		while (PageLoader.ActiveTransition)
		{
			yield return new WaitForEndOfFrame();
		}
		BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
	}

	#endregion Methods

}
