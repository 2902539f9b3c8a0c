/*
 * Checks the client's data and localization versions against the version server. Init subscribes
 * to two responses: the current-version reply stores the client-data and localization versions,
 * and StartVersionCheck later sends the client version together with that data version. When the
 * in-game check reply reports a different client-data version, an info popup offers a restart that
 * tears down shared objects and reloads the first scene; if only the localization version differs,
 * the new localization is loaded in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionChecker : SingletonMonobehaviour<VersionChecker>
{
    private uint currentLocaVersion = 0;
    /// <summary>
    /// Stays -1 until the first current-version reply arrives, so a check sent before then carries
    /// -1.
    /// </summary>
    private int clientdataVersion = -1;

    protected override void Init()
    {
        NetworkResponseManager.GetRPCEvent<RPC_VS_CurrentVersion_Response>(
            FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE).GenericRPCEvent +=
            OnGetVersionResponse;
        NetworkResponseManager.GetRPCEvent<RPC_VS_IngameVersionCheck_Response>(
            FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK_RESPONSE).GenericRPCEvent +=
            OnGetIngameVersionResponse;
    }

    protected override void CleanUp()
    {
        NetworkResponseManager.GetRPCEvent<RPC_VS_IngameVersionCheck_Response>(
            FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK_RESPONSE).GenericRPCEvent -=
            OnGetIngameVersionResponse;
                   
        NetworkResponseManager.GetRPCEvent<RPC_VS_CurrentVersion_Response>(
            FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE).GenericRPCEvent -= OnGetVersionResponse;
    }

    private void OnGetVersionResponse(RPC_VS_CurrentVersion_Response rpc)
    {
        clientdataVersion = rpc.clientDataVersion;
        currentLocaVersion = rpc.currentLocaVersion;
    }


    public void StartVersionCheck(GAME_PAGES upcomingGamePage)
    {
        LIVE_TCP_Connection_VS.instance.SendToVS(new RPC_VS_IngameVersionCheck(
            new RPC_Data_VersionNumber(Config.version, clientdataVersion),
            Config.clientType, upcomingGamePage), false);
    }

    private void RestartApp()
    {
        // Each object is destroyed only if it exists, so the restart works whichever of them are
        // present.
        if (SingletonMonobehaviour<Utility>.Instance)
            Destroy(SingletonMonobehaviour<Utility>.Instance.gameObject);

        if (SingletonMonobehaviour<AudioManager>.Instance)
            Destroy(SingletonMonobehaviour<AudioManager>.Instance.gameObject);

        GameObject rpcGenerator = GameObject.Find("RPCGenerator");
        if (rpcGenerator)
        {
            Destroy(rpcGenerator);
        }

        if (SingletonMonobehaviour<DebugWindowManager>.Instance)
            Destroy(SingletonMonobehaviour<DebugWindowManager>.Instance.gameObject);

        if (SingletonMonobehaviour<PopUpCanvas>.Instance)
            Destroy(SingletonMonobehaviour<PopUpCanvas>.Instance.gameObject);

        GameObject borderCanvas = GameObject.Find("BorderCanvas");
        if (borderCanvas)
        {
            Destroy(borderCanvas);
        }
        
        if (MainMenuHolder.Instance)
        {
            Destroy(MainMenuHolder.Instance.gameObject);
        }

        AssetBundleDownloader.UnloadAllAssetBundles(false);

        FusionMaster.Cleanup();

        // Index 0 is the first scene in the build settings.
        SceneManager.LoadScene(0);
    }

    private void OnGetIngameVersionResponse(RPC_VS_IngameVersionCheck_Response rpc)
    {
        Debug.LogWarningFormat("<b><color=red>clientdataVersion = {0}, rpc clientdataVersion = {1}</color></b> \n", clientdataVersion, rpc.currentServerVersion.ClientDataVersion);
        Debug.LogWarningFormat("<b><color=red>currentLocaVersion = {0}, rpc locaVersion = {1}</color></b> \n", currentLocaVersion, rpc.locaVersion);

        // A data-version mismatch takes precedence over a localization mismatch, and the restart
        // runs only from the popup's callback.
        if (rpc.currentServerVersion.ClientDataVersion != clientdataVersion)
        {
            InfoManager.ShowInfo(Localization.Get("CONTENT_UPDATE_BODY"), Localization.Get("CONTENT_UPDATE_HEADER"),
                RestartApp);
        }
        else if (rpc.locaVersion != currentLocaVersion)
        {
            // The new version is stored first so the load and later comparisons use it; the load
            // coroutine runs on the GameInitializer singleton.
            currentLocaVersion = rpc.locaVersion;
            SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(
                LocalizationManager.LoadLocalization(currentLocaVersion, false));
        }
    }
}
