/*
 * Boots the client. Init migrates and resets stored preferences and subscribes to game-state and
 * network events. Start runs one-time service setup, compares the connection mode with the stored
 * one and finally starts the game-state machine. Entering INITIALIZING sends a version request,
 * and the version answer is handed to the asset bundle downloader. The client database answer
 * loads the landing page for known accounts, while the REGISTER state loads the tutorial scene
 * instead. UpdateLoading drives the loading page throughout, and a log hook forwards errors,
 * exceptions and asserts to the tracking server with duplicate suppression.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Literal;

public class GameInitializer : SingletonMonobehaviour<GameInitializer>
{
    /// <summary>
    /// True when no account id exists in either the obscured or the plain preference store, so a
    /// fresh install starts in tutorial mode.
    /// </summary>
    public bool IsTutorial { get; set; }

    /// <summary>
    /// Static, so the one-time block in Start runs once per process even if another GameInitializer
    /// is created later.
    /// </summary>
    private static bool _isFirstStart = true;

    /// <summary>
    /// Time the last error report was sent. It starts at DateTime.MinValue, so the first error is
    /// never suppressed.
    /// </summary>
    private DateTime _appearedTime;
    private string _lastTrackedException = string.Empty;
    /// <summary>
    /// Window in seconds during which an identical message and stack trace is not sent again.
    /// </summary>
    private int _duplicateSuppressionSeconds = 11;

    protected override void Init()
    {
        // Subscribed before anything else, so errors raised by the rest of startup are already
        // reported.
        Application.logMessageReceivedThreaded += TrackClientExceptionHandler;

        // The string table kept by an earlier start, until the version answer brings the current one.
        LocalizationManager.LoadKept();
        
        // Checked before the migration below, so an id still kept only in PlayerPrefs also counts
        // as an existing account.
        if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("accountID") && !PlayerPrefs.HasKey("accountID"))
        {
            IsTutorial = true;
        }
        else
        {
            IsTutorial = false;
        }

        // Takes effect only for a player without an obscured account id; for everyone else the
        // loading bar is left untouched.
        UpdateLoading(0);

        // One-time reset guarded by a stored flag: the RPC keeper is cleared once, and the flag
        // stops it from happening on later starts.
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Workaround_V9_RPC_KEEPER"))
        {
            RPCKeeper.Clear();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Workaround_V9_RPC_KEEPER", true);
        }

        // Moves an account id from PlayerPrefs into ObscuredPrefs as a uint and deletes the plain
        // key, so later checks only need ObscuredPrefs.
        if (PlayerPrefs.HasKey("accountID"))
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetUInt("accountID", (uint)PlayerPrefs.GetInt("accountID"));
            PlayerPrefs.DeleteKey("accountID");
        }
        // Another one-time step guarded by its own flag: the stored deck selections are deleted
        // once, then the flag is set.
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Workaround_V17_DUEL_CRAFT_SPLIT"))
        {
            if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("DeckIdBattle"))
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("DeckIdBattle");
            if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("DeckColorId"))
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("DeckColorId");
            if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("DeckId"))
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("DeckId");
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Workaround_V17_DUEL_CRAFT_SPLIT", true);
        }

        // These four handlers form the startup chain, and CleanUp removes exactly these
        // subscriptions.
        GamestateManager.GetGamestateEvent(GAMESTATE.INITIALIZING).EventGamestateChange += OnGameInitializing;
        GamestateManager.GetGamestateEvent(GAMESTATE.REGISTER).EventGamestateChange += OnTutorialInitializing;
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += OnLandingPageInitializing;
        NetworkResponseManager.GetRPCEvent<RPC_VS_CurrentVersion_Response>(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE).GenericRPCEvent += OnVersionCheck;
    }

    private void UpdateLoading(float progress)
    {
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("accountID"))
        {
            // progress is a fraction from 0 to 1. For 0.2 the text reads the localized TOTAL word
            // followed by "20%".
            LoadingPage.Instance.TotalProgress.Progress = progress;
            LoadingPage.Instance.TotalProgress.Text = string.Format("{0} {1}%", Localization.Get("TOTAL"), (int)(progress * 100f));
            LoadingPage.Instance.AssetBundleProgress.Progress = 1.0f;
            LoadingPage.Instance.AssetBundleProgress.Text = "Init";
        }
    }

    private void Start()
    {
        UpdateLoading(0.1f);
        PageLoader.activeMenu = null;

        //some things should only be done once
        if (_isFirstStart)
        {
            InfoManager.Init();
            ShopManager.EventInitProductInformations += ShopPage.OnGettingGoogleProducts;
            ShopManager.Init();
            DuelManager.Init();

			//Usability
			Shader.SetGlobalFloat("_ScreenMultiplier", 1f/DeviceDisplay.scaleFactor);
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

            _isFirstStart = false;

            // The FirstStart key persists in preferences, so this tracking event is sent once per
            // install, not once per process.
            if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("FirstStart"))
            {
                Services.Tracking.TrackEvent("FirstStart");
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("FirstStart", true);
            }
        }

        //HACK to circumvent assets in wrong environment if user has old data
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Pipeline_Switch_Check"))
        {
            // On the first run the current connection mode is stored as an int, so later starts
            // can compare against it.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Pipeline_Switch_Check", (int)LIVE_TCP_Connection_VS.instance.connectionMode);
        }
        else
        {
            CONNECTION_MODE mode = (CONNECTION_MODE)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Pipeline_Switch_Check");
            // When the mode differs from the stored one, all asset bundles are unloaded and
            // Unity's cache is cleared, so cached bundles from the other mode are not reused. The
            // new mode is then stored.
            if(mode != LIVE_TCP_Connection_VS.instance.connectionMode)
            {
                AssetBundleDownloader.UnloadAllAssetBundles(false);
                Caching.CleanCache();
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Pipeline_Switch_Check", (int)LIVE_TCP_Connection_VS.instance.connectionMode);
            }
        }

        AudioManager.PlayAudio(BGMFILES.SPLASHSCREEN, 1.0f);

        // Must come last: it switches to INITIALIZING, which runs OnGameInitializing through the
        // subscription made in Init.
        GamestateManager.Init();
    }

    /// <summary>
    /// Sets the client type before it is sent with the version request, then moves the state to
    /// VERSIONCHECK while the answer is pending.
    /// </summary>
    private void OnGameInitializing()
    {
        Config.SetClientType();

        UpdateLoading(0.2f);

        //Call version handler
        LIVE_TCP_Connection_VS.instance.SendToVS(new RPC_VS_CurrentVersion_Get(Config.clientType), true);
        GamestateManager.ChangeGamestateTo(GAMESTATE.VERSIONCHECK);
    }

    /// <summary>
    /// Runs on entering REGISTER. The loading bar starts at half, and LoadTutorial fills the other
    /// half.
    /// </summary>
    private void OnTutorialInitializing()
    {
        UpdateLoading(0.5f);
        StartCoroutine(LoadTutorial());
    }

    /// <summary>
    /// Handles the client database RPC. It switches version checking off, makes the received data
    /// the shared instance that other managers read, and initializes quests from it.
    /// </summary>
    private void OnLandingPageInitializing(RPC_LS_ClientDatabaseInit clientDataBase)
    {
        InternetManager.Instance.isVersionCheckActive = false;

        RPC_LS_ClientDatabaseInit.instance = clientDataBase;

        QuestManager.Instance.Init();

        // Only players with a stored account id go on to the landing page here.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("accountID"))
        {
            StartCoroutine(LoadLandingPage());
        }

        // Tracks the Prestige1050 event once per install, when the player's highest elo reaches
        // 1050.
        if(clientDataBase.playerData.mMaxElo >= 1050f && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Prestige1050"))
        {
            Services.Tracking.TrackEvent("Prestige1050");
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Prestige1050", true);
        }
    }

    IEnumerator LoadLandingPage()
    {
		yield return StartCoroutine(AssetBundleDownloader.LoadScene("landingpage.core", "landingpage"));
		
        // Runs only after the landing page scene has finished loading.
        GamestateManager.ChangeGamestateTo(GAMESTATE.MAINMENU);
    }

    IEnumerator LoadTutorial()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync("tutorial");

        while (!operation.isDone)
        {
            // Unity's load progress stops at 0.9 until activation, so it is rescaled. At 0.45 this
            // gives 0.5, and the bar shows 0.5 + 0.25 = 0.75.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            UpdateLoading(0.5f + (progress / 2));
            yield return null;
        }

        UpdateLoading(1f);

        LoadingPage.Instance.Cleanup();
    }

    private void OnVersionCheck(RPC_VS_CurrentVersion_Response rpc)
    {
        // Stores the localization link from the answer. A player without an account id is then
        // recorded at the first tutorial step before the answer goes to the asset bundle
        // downloader.
        LocalizationManager.LinkToLoca = rpc.linkToLoca;
        //assetbundle handling
        if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("accountID"))
        {
            //new player
            TutorialManager.TrackProgress(TUTORIAL_STATE.TUTORIAL_STATE_00);
        }
        AssetBundleDownloader.OnReceivingData(rpc);
    }

    /// <summary>
    /// With AFTER_TUTORIAL the game is restarted through InfoManager. Any other value replaces the
    /// pending bundle list with a copy of the core bundles and starts downloading them with that
    /// activator.
    /// </summary>
    public void OnDirectAfterTutorial(ASSETBUNDLE_DOWNLOAD downloadActivator)
    {
        if(downloadActivator == ASSETBUNDLE_DOWNLOAD.AFTER_TUTORIAL)
        {
            InfoManager.OnRestartGame();
        }
        else
        {
            AssetBundleDownloader.assetBundleRPCs.Clear();
            foreach(RPC_Data_AssetBundle rpcData in AssetBundleDownloader.coreAssetBundleRPCs)
            {
                AssetBundleDownloader.assetBundleRPCs.Add(rpcData);
            }
            StartCoroutine(AssetBundleDownloader.DownloadAssetbundles(AssetBundleDownloader.coreAssetBundleRPCs, downloadActivator, null));
        }
    }

    public void TrackClientExceptionHandler(string logString, string stackTrace, LogType type)
    {
        // secs is the time left in the suppression window. Example: the same message 4 seconds
        // after the last report gives 11 - 4 = 7, so it is dropped; after 12 seconds it gives -1
        // and is sent again. A different message is always sent.
        int secs = (int)_appearedTime.AddSeconds(_duplicateSuppressionSeconds).Subtract(DateTime.UtcNow).TotalSeconds;
        string newException = string.Format("{0}\n{1}", logString, stackTrace);
        if(secs > 0 && newException == _lastTrackedException)
        {
            //same exception occurred and is tracked not long ago
            return;
        }

        // Only Error, Exception and Assert are reported. The timestamp and last message change
        // only when a report is sent, so warnings and plain logs don't reset the window.
        switch(type)
        {
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                uint accId = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetUInt("accountID");
                _lastTrackedException = newException;
                _appearedTime = System.DateTime.UtcNow;
                RPC_TS_Client_Exception rpc = new RPC_TS_Client_Exception(accId, type, _lastTrackedException);
                LIVE_TCP_Connection_TS.instance.SendToTS(rpc, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirrors Init's subscriptions, so no handlers stay on the static events after this object is
    /// gone.
    /// </summary>
    protected override void CleanUp()
    {
        Application.logMessageReceivedThreaded -= TrackClientExceptionHandler;
        GamestateManager.GetGamestateEvent(GAMESTATE.REGISTER).EventGamestateChange -= OnTutorialInitializing;
        GamestateManager.GetGamestateEvent(GAMESTATE.INITIALIZING).EventGamestateChange -= OnGameInitializing;
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnLandingPageInitializing;
        NetworkResponseManager.GetRPCEvent<RPC_VS_CurrentVersion_Response>(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE).GenericRPCEvent -= OnVersionCheck;
    }
}
