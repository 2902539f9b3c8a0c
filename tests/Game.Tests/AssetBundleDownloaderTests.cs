/*
 * These tests drive AssetBundleDownloader by hand: each one feeds it a built version response and
 * runs engine frames until a condition holds or a frame cap is reached. The tests then check three
 * things: the gamestates reached, with the number of bundles already served at each; the bundle
 * paths the listener saw; and the text of the progress bar. The constructor sets up the engine
 * objects the downloader needs, subscribes the gamestate handlers, and sets the accountID pref.
 * Dispose undoes all of this, unhooking the handlers first and closing the listener last.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The start-up download of a returning player: the version response lists bundles, served here over http by a
// listener on 127.0.0.1 (any path under /missing/ answers 404); the engine's frame loop runs the coroutines.
public class AssetBundleDownloaderTests : IDisposable
{
    const string Popup = "Canvas/AssetBundleDownloadError(Clone)";
    readonly HttpListener http = new HttpListener();
    /// <summary>
    /// FreePort binds port 0 so the system picks an unused port, then releases it for the listener.
    /// </summary>
    readonly string site = "http://127.0.0.1:" + FreePort() + "/";
    /// <summary>
    /// Serve adds to this list on a thread-pool task, so every access, including Served's copy, is
    /// made under its lock.
    /// </summary>
    readonly List<string> served = new List<string>();
    /// <summary>
    /// Each entry reads like "LOGINCHECK after 2": the state, then how many bundles had been served
    /// when it was entered.
    /// </summary>
    readonly List<string> states = new List<string>();
    /// <summary>
    /// These are kept as fields so that Dispose removes the very same delegate instances it added.
    /// </summary>
    readonly GenerericGamestateChangeDelegate onCheck, onLogin;
    readonly GameObject host;

    public AssetBundleDownloaderTests()
    {
        http.Prefixes.Add(site);
        http.Start();
        Task.Run(Serve);

        EngineHost.Reset();
        AssetBundleDownloader.UnloadAllAssetBundles(false);
        new GameObject("Canvas");
        // GameInitializer hosts the coroutines; disabled, its own start-up (Start) does not run.
        host = new GameObject("GameInitializer");
        host.AddComponent<GameInitializer>().enabled = false;
        GameStart.Set(host.AddComponent<InternetManager>(), "_assetBundleErrorOverlay", Resources.Load<GameObject>("AssetBundleDownloadError"));
        ObscuredPrefs.SetUInt("accountID", 1);
        LocalizationManager.LinkToLoca = site + "loca";

        onCheck = () => states.Add("ASSETBUNDLECHECK after " + Served().Length);
        onLogin = () => states.Add("LOGINCHECK after " + Served().Length);
        GamestateManager.GetGamestateEvent(GAMESTATE.ASSETBUNDLECHECK).EventGamestateChange += onCheck;
        GamestateManager.GetGamestateEvent(GAMESTATE.LOGINCHECK).EventGamestateChange += onLogin;
    }

    public void Dispose()
    {
        GamestateManager.GetGamestateEvent(GAMESTATE.ASSETBUNDLECHECK).EventGamestateChange -= onCheck;
        GamestateManager.GetGamestateEvent(GAMESTATE.LOGINCHECK).EventGamestateChange -= onLogin;
        UnityEngine.Object.Destroy(host); // its OnDestroy unhooks GameInitializer's handlers
        // Object.Destroy only takes effect at the end of a frame, so one frame runs before the
        // engine is reset.
        EngineHost.RunFrames(1);
        EngineHost.Reset();
        ObscuredPrefs.DeleteKey("accountID");
        http.Close();
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext c;
            // GetContextAsync throws once Dispose closes the listener, and that ends the loop.
            try { c = await http.GetContextAsync(); } catch (Exception) { return; }
            string path = c.Request.Url.AbsolutePath;
            if (path.StartsWith("/missing/")) c.Response.StatusCode = 404;
            else c.Response.OutputStream.Write(path == "/loca" ? Encoding.UTF8.GetBytes("KEY\tEN") : new byte[] { 1, 2, 3 });
            // Only /bundles/ requests are recorded, so a /missing/ 404 or a loca fetch never
            // appears in Served.
            if (path.StartsWith("/bundles/")) lock (served) served.Add(path);
            c.Response.Close();
        }
    }

    string[] Served() { lock (served) return served.ToArray(); }

    // RPC_VS_CurrentVersion_Response: header | u32 appVersion | u32 clientDataVersion | u32 total size |
    // u8 n × {str8 path | str8 bundle_name | u32 version | u8 use} | u32 locaVersion | str8 linkToLoca.
    RPC_VS_CurrentVersion_Response Response(params string[] folderAndName)
    {
        var b = new RPC_Builder();
        b.Write_UINT1((byte)FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE); b.Write_UINT4(0); b.Write_UINT4(0);
        // Arguments come in pairs of path and name, so the count is half of them: four strings
        // give two bundles.
        b.Write_UINT4(23); b.Write_UINT4(1); b.Write_UINT4(3); b.Write_UINT1((byte)(folderAndName.Length / 2));
        for (int i = 0; i < folderAndName.Length; i += 2)
        {
            b.Write_STRING(folderAndName[i]); b.Write_STRING(folderAndName[i + 1]); b.Write_UINT4(1); b.Write_UINT1((byte)ASSETBUNDLE_USED_FOR.CORE);
        }
        b.Write_UINT4(1); b.Write_STRING(site + "loca");
        return new RPC_VS_CurrentVersion_Response(b.GetStream());
    }

    static string BundleBar() => LoadingPage.Instance.AssetBundleProgress.GetComponentInChildren<UnityEngine.UI.Text>().text;

    static void RunUntil(Func<bool> done)
    {
        // The 600-frame cap only stops the loop; it fails nothing itself, and the assertions that
        // follow report a run that never got there.
        for (int i = 0; i < 600 && !done(); i++) EngineHost.RunFrames(1);
    }

    [Fact]
    public void TheListedBundlesAreFetchedInTheBundleCheckAndThenTheStartMovesOnToTheLoginCheck()
    {
        AssetBundleDownloader.OnReceivingData(Response(site + "bundles/", "a.core", site + "bundles/", "b.core"));
        RunUntil(() => states.Count == 2);

        // The bundle check is entered before any download, and the login check only after both
        // bundles were served.
        Assert.Equal(new[] { "ASSETBUNDLECHECK after 0", "LOGINCHECK after 2" }, states);
        Assert.Equal(new[] { "/bundles/a.core", "/bundles/b.core" }, Served());
        Assert.Equal("2/2", BundleBar());
    }

    [Theory]
    [InlineData(false)] // the server answers 404
    [InlineData(true)]  // nothing listens on that port
    public void AFailedBundleEndsTheDownloadInTheBundleCheckWithTheErrorPopup(bool unreachable)
    {
        // With unreachable set, a fresh free port that nothing listens on is used; otherwise the
        // listener's /missing/ path answers 404.
        string failing = unreachable ? "http://127.0.0.1:" + FreePort() + "/" : site + "missing/";
        AssetBundleDownloader.OnReceivingData(Response(site + "bundles/", "a.core", failing, "b.core", site + "bundles/", "c.core"));
        RunUntil(() => GameObject.Find(Popup) != null);
        // Running 0.3 s more gives any further download or state change time to appear before the
        // assertions.
        EngineHost.RunFor(0.3f);

        Assert.NotNull(GameObject.Find(Popup));
        Assert.Equal(new[] { "ASSETBUNDLECHECK after 0" }, states);
        Assert.Equal(GAMESTATE.ASSETBUNDLECHECK, GamestateManager.activestate);
        // c.core is never requested, because the download stops at the failed b.core.
        Assert.Equal(new[] { "/bundles/a.core" }, Served());
        Assert.Equal("1/3", BundleBar());
    }
}
