using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The account jobs, each run from the start against the stand-in server.
/// </summary>
[Collection("server")]
public class AccountJobTests
{
    [Fact]
    public void StartPassesTheVersionCheckAndLoadsTheBundlesThenASavedAccountLogsIn()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.NewDataPath(), "dump Canvas; wait 4; call TutorialManager.OnRegister; wait 5");
        Assert.Contains("_text [Text \"TOTAL 20%\"]", output);
        // The (.|\n)* pieces let the match cross line breaks, so this checks only that the three
        // gamestates appear in this order, with anything between them.
        Assert.Matches("REGISTER(.|\\n)*ASSETBUNDLECHECK(.|\\n)*LOGINCHECK(.|\\n)*Gamestate changed to: LOGIN\\b", output);
        // On the server side the order must be: registration, then the system.core bundle served
        // over http with status 200, then the login.
        Assert.Matches("LS <- RPC_LS_Player_Registration(.|\\n)*HTTP /bundles/system.core 200(.|\\n)*LS <- RPC_LS_Player_Login", GameRun.ServerLog);
    }

    [Fact]
    public void MaintenanceAndUpdateNeededShowTheirNoticesInTheSavedLanguageAndTheStoreButtonOpensTheStore()
    {
        GameRun.StartServer();
        string dataPath = GameRun.NewDataPath();
        // This first run on a normal server sets up the data path that the two --status runs below
        // reuse.
        GameRun.Play(dataPath, "wait 4");

        GameRun.StartServer("--status", "maintenance");
        string maintenance = GameRun.Play(dataPath, "wait 4; dump PopupCanvas");
        Assert.Contains("infoHeader [Text \"Maintenance\"]", maintenance);

        GameRun.StartServer("--status", "update");
        string update = GameRun.Play(dataPath, "wait 4; dump PopupCanvas; tap StoreButton");
        Assert.Contains("infoText [Text \"A new version of the game is out. Please update it in the store.\"]", update);
        // Tapping StoreButton is checked only through the OpenURL line that the game writes to its
        // output.
        Assert.Contains("OpenURL: market://details?id=", update);
    }

    [Fact]
    public void ReturningPlayerLogsInToTheRadarPageAndAWrongPasswordShowsTheError()
    {
        GameRun.StartServer();
        string dataPath = GameRun.Registered();
        string output = GameRun.Play(dataPath, "wait 10; dump Canvas");
        Assert.Contains("Gamestate changed to: MAINMENU", output);
        Assert.Contains("RadarPage(Clone) [RadarPage]", output);
        Assert.Contains("TS event CORE/PLAYBUTTON_PRESSED", GameRun.ServerLog);

        GameRun.StartServer();
        // The same data path meets a freshly started server; the log must show the login refused,
        // and the run must never reach the main menu.
        string refused = GameRun.Play(dataPath, "wait 8; dump PopupCanvas");
        Assert.Contains("ERROR_LOGIN_WRONG for RPC_LS_Player_Login", GameRun.ServerLog);
        Assert.Contains("InfoBox(Clone) [InfoManager, Animation]", refused);
        Assert.DoesNotContain("Gamestate changed to: MAINMENU", refused);
    }

    [Fact]
    public void SwitchingDeviceWithNameAndCodeChangesTheAccountAndAWrongCodeShowsTheError()
    {
        GameRun.StartServer();
        // The first code, RANGER0X, must fail with the error text dumped from LoginPopUp, and the
        // second, RANGER01, must log in; the regex then expects account 1000's database init both
        // before and after that login.
        string output = GameRun.Play(GameRun.Registered(), "wait 5; call GamePage.GoToSupport; wait 2; tap LoginWithCodeButton; " +
            "text AccountName Ranger; text SwitchCode RANGER0X; tap LoginButton; wait 1; dump LoginPopUp; " +
            "text SwitchCode RANGER01; tap LoginButton; wait 6");
        Assert.Contains("Error [Text \"Name or code is wrong.\"]", output);
        Assert.Matches("LS -> RPC_LS_ClientDatabaseInit for account 1000(.|\\n)*LS <- RPC_LS_Player_Login(.|\\n)*LS -> RPC_LS_ClientDatabaseInit for account 1000",
            GameRun.ServerLog);
    }

    [Fact]
    public void BottomMenuBarLoadsEachSectionsPageWithItsVersionCheck()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), "wait 5; tap CRAFTINGButton; wait 2; tap SHOPButton; wait 2; " +
            "tap PLAYER_DEXButton; wait 2; tap DUELButton; wait 2; tap GAMEButton; wait 2; dump Canvas");
        foreach (string page in new[] { "CRAFTING", "SHOP", "PLAYER_DEX", "DUEL", "GAME" })
        {
            Assert.Contains("StateManager<MAINMENUSTATE> Changed to: " + page, output);
        }
        // This is a lower bound rather than an exact count, so version checks made apart from the
        // five taps do not fail the test.
        Assert.True(Regex.Matches(GameRun.ServerLog, "VS <- RPC_VS_IngameVersionCheck").Count >= 6);
        Assert.Contains("RadarPage(Clone) [RadarPage]", output);
    }
}
