using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Downloads the asset bundles that the version server lists and loads assets from them. A bundle
/// is fetched over http from path + bundle_name of its RPC_Data_AssetBundle (path is the folder
/// address ending in "/"). Downloaded bundles are kept by name until UnloadAllAssetBundles;
/// loaded bundles until Unload. A bundle that is asked for and not loaded yet is loaded on the
/// spot, downloaded first if needed. A failed download shows the asset bundle error popup, which
/// offers a restart.
/// </summary>
public static class AssetBundleDownloader
{
    /// <summary>
    /// The bundles of the current download; a new player gets the tutorial's (none) at start and
    /// the core bundles while the tutorial runs (GameInitializer.OnDirectAfterTutorial).
    /// </summary>
    public static List<RPC_Data_AssetBundle> assetBundleRPCs = new List<RPC_Data_AssetBundle>();
    public static List<RPC_Data_AssetBundle> coreAssetBundleRPCs = new List<RPC_Data_AssetBundle>();

    private static Dictionary<string, byte[]> _downloadedBundles = new Dictionary<string, byte[]>();
    private static Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
    private static HashSet<string> _bundlesInLoading = new HashSet<string>();
    private static string _newPassword;

    /// <summary>
    /// Takes the bundle lists of the version response, then loads the string table and downloads
    /// the bundles this player needs now.
    /// </summary>
    public static void OnReceivingData(RPC_VS_CurrentVersion_Response rpc)
    {
        coreAssetBundleRPCs = rpc.GetAllBundles(ASSETBUNDLE_USED_FOR.CORE);
        assetBundleRPCs = rpc.GetAllBundles(ObscuredPrefs.HasKey("accountID") ? ASSETBUNDLE_USED_FOR.CORE : ASSETBUNDLE_USED_FOR.TUTORIAL);

        GameInitializer.Instance.StartCoroutine(StartUp(rpc.currentLocaVersion));
    }

    /// <summary>
    /// The string table comes first, so the texts of the next screens are in place.
    /// </summary>
    private static IEnumerator StartUp(uint locaVersion)
    {
        yield return LocalizationManager.LoadLocalization(locaVersion, true);
        yield return DownloadAssetbundles(assetBundleRPCs, ASSETBUNDLE_DOWNLOAD.NORMAL, null);
    }

    /// <summary>
    /// The NORMAL download is the start-up step: it moves the game state to ASSETBUNDLECHECK,
    /// shows its progress on the loading page and moves on to LOGINCHECK once every bundle is in.
    /// Other downloads run in the background. onDone runs after the last bundle; a failed bundle
    /// ends the download there.
    /// </summary>
    public static IEnumerator DownloadAssetbundles(List<RPC_Data_AssetBundle> bundles, ASSETBUNDLE_DOWNLOAD downloadActivator, Action onDone)
    {
        bool startUp = downloadActivator == ASSETBUNDLE_DOWNLOAD.NORMAL;
        if (startUp)
        {
            GamestateManager.ChangeGamestateTo(GAMESTATE.ASSETBUNDLECHECK);
        }

        for (int i = 0; i < bundles.Count; i++)
        {
            if (startUp)
            {
                UpdateProgress(i, bundles.Count);
            }
            if (!_downloadedBundles.ContainsKey(bundles[i].bundle_name))
            {
                yield return Download(bundles[i]);
                if (!_downloadedBundles.ContainsKey(bundles[i].bundle_name))
                {
                    yield break;
                }
            }
        }

        if (startUp)
        {
            UpdateProgress(bundles.Count, bundles.Count);
            GamestateManager.ChangeGamestateTo(GAMESTATE.LOGINCHECK);
            LogInOrRegister();
        }
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// A saved account logs in with its saved password; a new player goes to the tutorial and is
    /// registered when it ends. Registering, or switching to another account with its name and switch
    /// code, saves the account id that the reply brings with the password it used, and starts again.
    /// </summary>
    private static void LogInOrRegister()
    {
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnAccountChanged;
        LoginPopUp.EventLoginWithCode -= SwitchDevice;
        LoginPopUp.EventLoginWithCode += SwitchDevice;
        if (ObscuredPrefs.HasKey("accountID"))
        {
            GamestateManager.ChangeGamestateTo(GAMESTATE.LOGIN);
            LIVE_TCP_Connection_LS.instance.SendToLS(new RPC_LS_Player_Login(ObscuredPrefs.GetUInt("accountID"), ObscuredPrefs.GetString("password")), true);
            return;
        }
        TutorialManager.EventTutorialFinished -= Register;
        TutorialManager.EventTutorialFinished += Register;
        GamestateManager.ChangeGamestateTo(GAMESTATE.REGISTER);
    }

    private static void Register()
    {
        TutorialManager.EventTutorialFinished -= Register;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRegistrationRefused;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRegistrationRefused;
        _newPassword = Guid.NewGuid().ToString("N");
        ChangeAccount(new RPC_LS_Player_Registration(Utility.deviceId, SystemInfo.deviceModel, SystemInfo.operatingSystem,
            System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName, _newPassword));
    }

    /// <summary>
    /// InfoManager leaves the registration's refusals (e.g. REGISTRATION_TAKEN) to the registration:
    /// they show in a notification with the state's own text, and no account is kept. The
    /// notification's button opens the login with an account's name and switch code.
    /// </summary>
    private static void OnRegistrationRefused(RPC_Received_State rpc)
    {
        if (rpc.received_rpc == FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_REGISTRATION)
        {
            NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRegistrationRefused;
            InfoManager.ShowNotification(Localization.Get(rpc.receive_state.ToString()), Localization.Get("REGISTRATION_ERROR_HEADER"), "NotificationPopUp",
                () => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("LoginPopUp"), PopUpCanvas.Instance.transform));
        }
    }

    private static void SwitchDevice(string accountName, string switchCode)
    {
        _newPassword = switchCode;
        ChangeAccount(new RPC_LS_Device_Switch(accountName, switchCode));
    }

    private static void ChangeAccount(FL_RPCBase rpc)
    {
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnAccountChanged;
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += OnAccountChanged;
        LIVE_TCP_Connection_LS.instance.SendToLS(rpc, true);
    }

    private static void OnAccountChanged(RPC_LS_ClientDatabaseInit rpc)
    {
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnAccountChanged;
        ObscuredPrefs.SetUInt("accountID", rpc.playerData.playerId);
        ObscuredPrefs.SetString("password", _newPassword);
        GameInitializer.Instance.OnDirectAfterTutorial(ASSETBUNDLE_DOWNLOAD.AFTER_TUTORIAL);
    }

    /// <summary>
    /// onLoaded gets the asset, or is not called when the bundle cannot be had. With async the
    /// asset comes at the earliest one frame later.
    /// </summary>
    public static IEnumerator GetObject<T>(string bundleName, string assetName, Action<T> onLoaded, bool async = false) where T : UnityEngine.Object
    {
        yield return LoadBundle(bundleName);
        AssetBundle bundle;
        if (_loadedBundles.TryGetValue(bundleName, out bundle))
        {
            if (async)
            {
                yield return null;
            }
            onLoaded(bundle.LoadAsset<T>(assetName));
        }
    }

    public static IEnumerator GetAllAssetsFromBundle<T>(string bundleName, Action<T[]> onLoaded, bool async) where T : UnityEngine.Object
    {
        yield return LoadBundle(bundleName);
        AssetBundle bundle;
        if (_loadedBundles.TryGetValue(bundleName, out bundle))
        {
            if (async)
            {
                yield return null;
            }
            onLoaded(bundle.LoadAllAssets<T>());
        }
    }

    /// <summary>
    /// Loads the bundle that holds the scene, then the scene itself.
    /// </summary>
    public static IEnumerator LoadScene(string bundleName, string sceneName)
    {
        yield return LoadBundle(bundleName);
        if (_loadedBundles.ContainsKey(bundleName))
        {
            yield return SceneManager.LoadSceneAsync(sceneName);
        }
    }

    public static void Unload(string bundleName, bool unloadAllLoadedObjects)
    {
        AssetBundle bundle;
        if (_loadedBundles.TryGetValue(bundleName, out bundle))
        {
            bundle.Unload(unloadAllLoadedObjects);
            _loadedBundles.Remove(bundleName);
        }
    }

    /// <summary>
    /// Also drops the downloaded bundles, so the next start fetches them again in the versions it
    /// is told.
    /// </summary>
    public static void UnloadAllAssetBundles(bool unloadAllLoadedObjects)
    {
        foreach (AssetBundle bundle in _loadedBundles.Values)
        {
            bundle.Unload(unloadAllLoadedObjects);
        }
        _loadedBundles.Clear();
        _downloadedBundles.Clear();
    }

    /// <summary>
    /// Two coroutines asking for the same bundle at once load it only once: the later one waits.
    /// </summary>
    private static IEnumerator LoadBundle(string bundleName)
    {
        while (_bundlesInLoading.Contains(bundleName))
        {
            yield return null;
        }
        if (_loadedBundles.ContainsKey(bundleName))
        {
            yield break;
        }

        _bundlesInLoading.Add(bundleName);
        if (!_downloadedBundles.ContainsKey(bundleName))
        {
            RPC_Data_AssetBundle rpcData = assetBundleRPCs.Find(b => b.bundle_name == bundleName) ?? coreAssetBundleRPCs.Find(b => b.bundle_name == bundleName);
            if (rpcData != null)
            {
                yield return Download(rpcData);
            }
            else
            {
                Debug.LogError("AssetBundleDownloader: no bundle " + bundleName + " in the version data");
            }
        }

        byte[] data;
        if (_downloadedBundles.TryGetValue(bundleName, out data))
        {
            _loadedBundles[bundleName] = AssetBundle.LoadFromMemory(data);
        }
        _bundlesInLoading.Remove(bundleName);
    }

    private static IEnumerator Download(RPC_Data_AssetBundle rpcData)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(rpcData.path + rpcData.bundle_name))
        {
            yield return request.Send();
            if (request.isError || request.responseCode != 200)
            {
                Debug.LogError("AssetBundleDownloader: download of " + rpcData.bundle_name + " failed: " + request.responseCode + " " + request.error);
                InternetManager.Instance.ActivateAssetBundleErrorPopup();
                yield break;
            }
            _downloadedBundles[rpcData.bundle_name] = request.downloadHandler.data;
        }
    }

    /// <summary>
    /// Shows the bundles done of the total on the loading page's bundle bar.
    /// </summary>
    private static void UpdateProgress(int done, int count)
    {
        LoadingPage.Instance.AssetBundleProgress.Progress = count == 0 ? 1f : (float)done / count;
        LoadingPage.Instance.AssetBundleProgress.Text = string.Format("{0}/{1}", done, count);
    }
}
