/*
 * Removes the main menu loading screen when the main menu page first initializes. Init subscribes
 * to PageLoader's event and CleanUp unsubscribes. The handler counts the session and reports it to
 * tracking, enables login rewards and radar weather, and clears the tutorial loading flag. It then
 * destroys this object and starts the game audio.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenuLoadingScreen : SingletonMonobehaviour<MainMenuLoadingScreen>
{
	protected override void Init()
	{
		PageLoader.MainMenuPageInitializeEvent += OnMainMenuInitialize;
	}

	void OnMainMenuInitialize(string lastPageName, string currentPageName)
	{
		
		var count = ObscuredPrefs.GetInt("SessionStartCount", 0);
		// Pre-increment stores and reports the new count: a stored 4 becomes 5 and sends
		// "SessionStart5", and a missing key gives "SessionStart1".
		ObscuredPrefs.SetInt("SessionStartCount", ++count);
		Services.Tracking.TrackEvent("SessionStart" + count);

		//TRACKING NEW
		RPC_TS_Event rpcEvent = new RPC_TS_Event(TrackingEventType.CORE,TrackingEventSubType.PLAYBUTTON_PRESSED,RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
		LIVE_TCP_Connection_TS.instance.SendToTS(rpcEvent);


		if(SingletonMonobehaviour<RadarPage>.Instance != null)
		{ 
			SingletonMonobehaviour<RadarPage>.Instance.WeatherActivateParticle(); 
		}
		RadarPage.RequestLoginRewardEnabled = true;
		SingletonMonobehaviour<TutorialGameLoopManager>.Instance.LoadingScreenActive = false;
		// Destroy takes effect after this frame's update, so the audio calls below still run.
		GameObject.Destroy(gameObject);
		AudioManager.PlayAudio(SFXFILES.STARTGAME, false);
		AudioManager.PlayAudio(BGMFILES.MAINTHEME,1f);
	}

	public void OnButtonClicked()
	{

		
	}

	protected override void CleanUp()
	{
		PageLoader.MainMenuPageInitializeEvent -= OnMainMenuInitialize;
	}
}
