/*
 * Most tests start the server, play a script of commands through GameRun and cut the printed
 * output into pieces: each command is echoed on a line starting with "> ", so After takes the text
 * from a command on and Section stops at the next echoed command. Where the server must go down
 * and come back while the game keeps running, LiveGame runs the game as its own process and feeds
 * it a few commands at a time, waiting for each batch to finish. Assertions check both the game's
 * output and the server's log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Support page, settings, lost connection, error reporting and the developer tools, each run from
/// the start against the stand-in server.
/// </summary>
[Collection("server")]
public class SupportJobTests
{
    // Logs in a registered player and opens the support page.
    private const string ToSupport = "wait 6; call GamePage.GoToSupport; wait 1";

    [Fact]
    public void TheSupportPageShowsTheVersionTheSwitchCodeAndItsTabs()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), ToSupport + "; dump SupportPage(Clone); "
            + "tap PrivacyTab; wait 1.5; dump PrivacyView; tap ShowMoreButton; dump PrivacyView");

        // Only the first dump, up to the next command, so the later privacy dumps cannot satisfy
        // these checks.
        string page = Section(output, "> dump SupportPage(Clone)");
        Assert.Contains("StateManager<MAINMENUSTATE> Changed to: SUPPORT", output);
        Assert.Contains("_versionLabel [Text \"v1.0.0\"]", page);
        Assert.Contains("Code [Text \"" + Regex.Match(GameRun.ServerLog, "switch code (\\w+)").Groups[1].Value + "\"]", page);
        Assert.Contains("SUPPORT_TAB_PRIVACY [Text \"Privacy\", LocalizeText]", page);
        Assert.Contains("AccountView [AreaCategoryViewAnimation]", page);
        Assert.DoesNotContain("PrivacyView", page);
        string privacy = Section(output, "> dump PrivacyView");
        Assert.Single(Regex.Matches(privacy, "PrivacyPolicyText"));
        Assert.Contains("[Text \"Privacy policy", privacy);
        Assert.DoesNotContain("Your account is then deleted", privacy);
        // After skips to the tap so that Section picks the second privacy dump, taken once the
        // rest of the text is shown.
        string more = Section(After(output, "> tap ShowMoreButton"), "> dump PrivacyView");
        Assert.Contains("[Text \"Your account is then deleted with all data that belongs to it.", more);
    }

    [Fact]
    public void AnotherLanguageRelabelsTheScreenAndIsKeptForTheNextStart()
    {
        GameRun.StartServer();
        string dataPath = GameRun.Registered();
        string output = GameRun.Play(dataPath, ToSupport + "; tap SettingsTab; wait 1.5; dump SupportPage(Clone)/List; "
            + "tap NextLanguageButton; dump SupportPage(Clone)/List");
        // The settings list is dumped before and after the language tap; before and after split
        // the output at that tap.
        string before = Section(output, "> dump SupportPage(Clone)/List");
        string after = Section(After(output, "> tap NextLanguageButton"), "> dump SupportPage(Clone)/List");
        Assert.Contains("SUPPORT_TAB_SETTINGS [Text \"Settings\"", before);
        Assert.Contains("Language [Text \"English\"]", before);
        Assert.Contains("SUPPORT_TAB_SETTINGS [Text \"Einstellungen\"", after);
        Assert.Contains("SETTINGS_LANGUAGE [Text \"Sprache\"", after);
        Assert.Contains("Label [Text \"Ton an\"]", after);
        Assert.Contains("Language [Text \"Deutsch\"]", after);

        // A second start from the same data folder must still show the German labels, so the
        // choice was saved there.
        string next = GameRun.Play(dataPath, ToSupport + "; dump Tabs; tap SettingsTab; wait 1.5; dump SettingsView");
        Assert.Contains("SUPPORT_TAB_HELP [Text \"Hilfe\"", next);
        Assert.Contains("Language [Text \"Deutsch\"]", next);
    }

    [Fact]
    public void SoundTurnedOffStaysOffForTheNextStart()
    {
        GameRun.StartServer();
        string dataPath = GameRun.Registered();
        // Dumping the switch-tab sound's playing object shows that tapping the tab played that
        // sound.
        string output = GameRun.Play(dataPath, ToSupport + "; tap SettingsTab; dump AudioManager/SWITCHTAB(Playing); wait 1.5; "
            + "dump AudioButton; tap AudioButton; dump AudioButton; call AudioListener.get_volume");
        Assert.Contains("SWITCHTAB(Playing) [AudioSource, AudioFile]", output);
        Assert.Contains("Label [Text \"Sound on\"]", Section(output, "> dump AudioButton"));
        Assert.Contains("Label [Text \"Sound off\"]", Section(After(output, "> tap AudioButton"), "> dump AudioButton"));
        Assert.Contains("call: AudioListener.get_volume = 0", output);

        // At the next start the audio manager gives the listener the saved volume.
        string next = GameRun.Play(dataPath, "wait 0.5; call AudioListener.get_volume; call SettingsManager.get_AudioEnabled");
        Assert.Contains("call: AudioListener.get_volume = 0", next);
        Assert.Contains("call: SettingsManager.get_AudioEnabled = False", next);
    }

    [Fact]
    public void ALostConnectionShowsTheOverlayWhoseRetryResendsAndWhoseCancelRestartsAndAFailedBundleRestarts()
    {
        GameRun.StartServer();
        // The server is stopped between commands here, so the game runs as its own process that
        // keeps running meanwhile.
        using (LiveGame game = new LiveGame(GameRun.NewDataPath()))
        {
            game.Run("wait 5; call TutorialManager.OnRegister; wait 6");
            // With the server down, the requests that going to the radar makes cannot get through.
            GameRun.StopServer();
            game.Run("call MainMenuHolder.GoToRadar");
            // The overlay may appear only after a while, so the dump is repeated until the retry
            // button shows.
            string lost = game.RunUntil("wait 1; dump NoInternetOverlay(Clone)", "RetryButton");
            Assert.Matches("NoInternetOverlay\\(Clone\\) \\[RawImage, NoInternetOverlay, Text \"[1-9]\"\\]", lost);
            Assert.Contains("NO_INTERNET_BODY [Text \"No connection to the server.", lost);

            GameRun.StartServer();
            // Retrying with the server back removes the overlay, and the resent inbox request
            // reaches the server.
            string retried = game.Run("tap RetryButton; wait 2; dump PopupCanvas");
            Assert.DoesNotContain("NoInternetOverlay(Clone)", retried);
            Assert.Contains("PS <- RPC_PS_Inbox_Get", GameRun.ServerLog);

            GameRun.StopServer();
            game.Run("call MainMenuHolder.GoToRadar");
            game.RunUntil("wait 1; dump PopupCanvas", "NoInternetOverlay(Clone)");
            // Cancelling instead sends the game back to its initializing state.
            Assert.Contains("Gamestate changed to: INITIALIZING", game.Run("call NoInternetOverlay.OnCancel; wait 1"));

            GameRun.StartServer();
            // Waits up to 1000 × 10 ms, about 10 s, for the restarted game to request a bundle,
            // then stops the server so the download fails and the error screen shows.
            for (int i = 0; i < 1000 && !GameRun.ServerLog.Contains("HTTP /bundles/"); i++)
            {
                Thread.Sleep(10);
            }
            GameRun.StopServer();
            Assert.Contains("AssetBundleDownloadError(Clone) [AssetBundleDownloadError]", game.Run("wait 1; dump Canvas"));

            GameRun.StartServer();
            string restarted = game.Run("tap RestartButton; wait 6");
            Assert.Contains("Gamestate changed to: INITIALIZING", restarted);
            Assert.Contains("Gamestate changed to: LOGIN", restarted);
            Assert.Contains("VS <- RPC_VS_CurrentVersion_Get", GameRun.ServerLog);
        }
    }

    [Fact]
    public void AnErrorGoesToTheTrackingServerOnceAndTrackingEventsAreAcknowledged()
    {
        GameRun.StartServer();
        // The same error is reported twice and must reach the server once, beside the different
        // second error; player 0 because this new folder never registers in the script.
        GameRun.Play(GameRun.NewDataPath(), "wait 3; call Utility.Debug \"Test error one\" Error; call Utility.Debug \"Test error one\" Error; "
            + "call Utility.Debug \"Test error two\" Error; wait 1");
        string log = GameRun.ServerLog;
        Assert.Single(Regex.Matches(log, "TS client exception player 0 Error: Test error one"));
        Assert.Single(Regex.Matches(log, "TS client exception player 0 Error: Test error two"));
        Assert.Contains("TS event TUTORIAL/TUTORIAL_STEP player 0", log);
        Assert.Contains("TS -> RPC_Received_State EXCECUTED_SUCCESS for RPC_TS_Event", log);
    }

    [Fact]
    public void TheDeveloperToolsRunInTheirScenesAndTheConnectionModeSwitchIsKept()
    {
        GameRun.StartServer();
        // Play's third argument selects NetworkDebugTool; tapping start and stop runs its loop,
        // after which the RPC self tests and the list of all RPC types are printed.
        string loop = GameRun.Play(GameRun.NewDataPath(), "wait 1; tap start; wait 1; tap stop; wait 0.5; dump; call RPCKeeper.ExcecuteUnitTest false; "
            + "call RPCKeeper.ExcecuteUnitTest true; call RPCFabrik.PrintAllToDebug", "NetworkDebugTool");
        Assert.Contains("tap: GUI button start", loop);
        Assert.Contains(") DATAS_RECEIVED\n", loop);
        Assert.Contains(") DISCONNECTED\n", loop);
        // The loop reached the login server more than once, each time initialising the database
        // for account 2.
        Assert.True(Regex.Matches(GameRun.ServerLog, "LS -> RPC_LS_ClientDatabaseInit for account 2").Count > 1);
        Assert.Single(Regex.Matches(loop, "RPCKeeper: _unitTestBODY_RPCBuilder success."));
        Assert.Contains("RPCTYPE_TS_CLIENT_EXCEPTION=RPC_TS_Client_Exception", loop);

        // Each row: the server's short name, the name the connection logs under, and the RPC the
        // tool must send.
        foreach (string[] test in new[]
        {
            new[] { "LS", "FL_SERVER_LOGIN", "RPC_LS_Device_Switch" }, new[] { "MMS", "FL_SERVER_MACHTMAKING", "RPC_MMS_Client_Connect" },
            new[] { "PS", "FL_SERVER_PROFILE", "RPC_PS_Updates_Get" }, new[] { "SS", "FL_SERVER_SHOP", "RPC_SS_Get" },
            new[] { "VS", "FL_SERVER_VERSION", "RPC_VS_IngameVersionCheck" },
        })
        {
            string output = GameRun.Play(GameRun.NewDataPath(), "wait 1.5", "DEV_TCP_Connection_" + test[0]);
            Assert.Contains("TCP_Base " + test[1] + ": _Send", output);
            Assert.Contains("TCP_Base " + test[1] + ": rcv", output);
            // Carriage returns are removed so that "\n" matches the line end under either line
            // ending.
            Assert.Contains(test[0] + " <- " + test[2] + "\n", GameRun.ServerLog.Replace("\r", string.Empty));
            // The login tool shows the received state it got back, besides the connection's own log of it.
            Assert.True(test[0] != "LS" || Regex.Matches(output, "\nRPC_Received_State:").Count == 2);
        }

        // The saved data holds another mode, as a start in ONLINE_DEV_SERVER leaves it; the next start switches back.
        string dataPath = GameRun.NewDataPath();
        // Reads the saved value, with 0 as the default if it is missing.
        string check = "wait 0.5; call ObscuredPrefs.GetInt Pipeline_Switch_Check 0";
        // A fresh folder reads 2 at its first start, then the script stores 3.
        Assert.Contains("call: ObscuredPrefs.GetInt = 2", GameRun.Play(dataPath, check + "; call ObscuredPrefs.SetInt Pipeline_Switch_Check 3"));
        // The next start finds 3, reports LOCALHOST for the version connection and has stored 2
        // again.
        string next = GameRun.Play(dataPath, check);
        Assert.Contains("ConnectionMode for LIVE_TCP_Connection_VS = LOCALHOST", next);
        Assert.Contains("call: ObscuredPrefs.GetInt = 2", next);
    }

    /// <summary>
    /// What the game printed from the first marker on.
    /// </summary>
    private static string After(string output, string marker)
    {
        int at = output.IndexOf(marker, StringComparison.Ordinal);
        // A missing marker fails the test with the marker's name rather than with an index
        // exception.
        Assert.True(at >= 0, "no " + marker);
        return output.Substring(at);
    }

    /// <summary>
    /// What the game printed from the first marker (a command) to the next command.
    /// </summary>
    private static string Section(string output, string marker)
    {
        string rest = After(output, marker);
        // The marker itself starts with "> " but has no newline before it, so the search finds the
        // next command, not this one; without a later command the rest is returned.
        int end = rest.IndexOf("\n> ", StringComparison.Ordinal);
        return end < 0 ? rest : rest.Substring(0, end);
    }

    /// <summary>
    /// The game as its own process, fed its commands a few at a time, so that the server can be
    /// stopped and started while it runs.
    /// </summary>
    private sealed class LiveGame : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();

        public LiveGame(string dataPath)
        {
            // Runs the built Game.dll through dotnet from the test's output folder, with all three
            // standard streams redirected.
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["GAME_DATA_PATH"] = dataPath;
            _process = new Process { StartInfo = info };
            // Both streams go into one buffer; the handlers run on other threads, so each append
            // holds the lock that Run also takes.
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
            _process.Start();
            // Asynchronous reading can begin only after Start, and fills the buffer line by line
            // from then on.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        /// <summary>
        /// Runs the commands ("; " between them) and returns what the game printed meanwhile.
        /// </summary>
        public string Run(string script)
        {
            int from;
            // Remembers where this batch's output begins, so only what the game printed for it is
            // returned.
            lock (_output) from = _output.Length;
            // A fresh name that no object has: dumping it makes the game print "dump: no" with
            // that name once the commands before it have run.
            string done = "done-" + Guid.NewGuid().ToString("N");
            _process.StandardInput.Write(script.Replace("; ", "\n") + "\ndump " + done + "\n");
            _process.StandardInput.Flush();
            // Polls every 10 ms up to 6000 times, about 60 s, before giving up.
            for (int i = 0; i < 6000; i++)
            {
                lock (_output)
                {
                    if (_output.ToString().Contains("dump: no " + done))
                    {
                        return _output.ToString(from, _output.Length - from);
                    }
                }
                Thread.Sleep(10);
            }
            throw new TimeoutException("the game did not run: " + script);
        }

        /// <summary>
        /// Runs the commands again and again, for at most 30 times, until their output shows text.
        /// </summary>
        public string RunUntil(string script, string text)
        {
            string output = string.Empty;
            // Stops as soon as the text appears; after 30 runs without it the assertion fails.
            for (int i = 0; i < 30 && !output.Contains(text); i++)
            {
                output = Run(script);
            }
            Assert.Contains(text, output);
            return output;
        }

        public void Dispose()
        {
            // Asks the game to quit and waits 20 s; if it has not exited by then, it and its child
            // processes are killed.
            _process.StandardInput.WriteLine("quit");
            if (!_process.WaitForExit(20000))
            {
                _process.Kill(true);
            }
            _process.WaitForExit();
        }
    }
}
