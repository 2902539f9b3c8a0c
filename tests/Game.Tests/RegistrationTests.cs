using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The registration at the tutorial's end, refused: the device (its id kept in its data folder)
/// already has an account on the server, but this data folder holds none. The notice's button closes
/// it and opens the login with name and switch code, which logs in to that account.
/// </summary>
[Collection("server")]
public class RegistrationTests
{
    [Fact]
    public void ADeviceThatAlreadyHasAnAccountIsRefusedAsTakenAndTheNoticeLeadsToTheLoginWithNameAndCode()
    {
        GameRun.StartServer();
        string registered = Path.Combine(GameRun.Registered(), "PlayerPrefs.json");
        string deviceId = "obscured:deviceId";
        string prefs = Path.Combine(GameRun.NewDataPath(), "PlayerPrefs.json");
        File.WriteAllText(prefs, JsonSerializer.Serialize(new Dictionary<string, string[]>
        {
            [deviceId] = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(registered))[deviceId],
        }));

        string output = GameRun.Play(Path.GetDirectoryName(prefs), "wait 5; call TutorialManager.OnRegister; wait 2; dump PopupCanvas; tap _acceptButton; wait 1; " +
            "dump PopupCanvas; text AccountName Ranger; text SwitchCode RANGER01; tap LoginButton; wait 8");
        string closed = output.Substring(output.LastIndexOf("> dump PopupCanvas"), output.IndexOf("> text AccountName") - output.LastIndexOf("> dump PopupCanvas"));
        Assert.Contains("LS -> RPC_Received_State ERROR_REGISTRATION_TAKEN for RPC_LS_Player_Registration", GameRun.ServerLog);
        Assert.Matches("NotificationPopUp\\(Clone\\) \\[InfoManager, Animation\\]\\s+infoText \\[Text \"This device already has an account\\..*\"\\]" +
            "\\s+infoHeader \\[Text \"Registration failed\"\\]", output);
        Assert.Single(Regex.Matches(GameRun.ServerLog, "LS account \\d+ registered"));
        Assert.DoesNotContain("NotificationPopUp", closed);
        Assert.Contains("LoginPopUp(Clone) [LoginPopUp]", closed);
        Assert.Matches("LS <- RPC_LS_Device_Switch(.|\\n)*LS -> RPC_LS_ClientDatabaseInit for account 1000(.|\\n)*LS <- RPC_LS_Player_Login", GameRun.ServerLog);
        Assert.Contains("Gamestate changed to: MAINMENU", output);
    }
}
