using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The map jobs, each run from the start against the stand-in server: walking the radar map, the
/// location permission and GPS, points of interest, the portal minigame and the world movement tool.
/// </summary>
[Collection("server")]
public class MapJobTests
{
    private const string Radar = "wait 6; call GpsScreen.OnFullExperienceButton; gps 52.5212 13.4060; wait 4; ";

    /// <summary>
    /// A new player's first session, after the registration's restart in the same process, where
    /// the day's first login shows its rewards: the first position sends the move and the cell
    /// request at once, on a connection still being made (the dump holds the next frame back until
    /// it is made). The loading screen goes with the cell, the map comes back on the way back from
    /// the crafting page, and far south the corner tiles stay loaded.
    /// </summary>
    [Fact]
    public void WalkingLoadsTheTilesPointsOfInterestAndCellAroundEachPlaceAndReportsTheMoves()
    {
        GameRun.StartServer();
        GameRun.Registered("wait 3; " + string.Concat(Enumerable.Repeat("call RewardsPage.ShowReward; call RewardsPage.Continue false; call RewardsPage.OnRewardHide; ", 2)) +
            "wait 1; dump _loadingScreen; wait 4; call GpsScreen.OnFullExperienceButton; gps 52.5212 13.4060; dump; wait 4; dump _loadingScreen; wait 2; gps 52.5213 13.4062; wait 2; gps 52.5228 13.4102; wait 3; " +
            "tap CRAFTINGButton; wait 2; tap GAMEButton; wait 3; dump RadarView(Clone); gps -33.8568 151.2153; wait 3; dump RadarView(Clone)", out string output);
        string log = GameRun.ServerLog;
        Assert.Matches("WS <- RPC_WS_Player_Move(.|\\n)*WS -> RPC_WS_Efficency_Update account \\d+: 10500(.|\\n)*" +
            "Spawnables_Respond for player \\d+, cell 3351/21008(.|\\n)*RadarEvent_Create DOUBLE_ALL(.|\\n)*Spawnables_Respond for player \\d+, cell 3352/21009", log);
        Assert.Matches("_loadingScreen \\[\\](.|\\n)*dump: no _loadingScreen", output);
        Assert.Contains("60294/39326 [MapTile]", output);
        Assert.Contains("HTTP /tiles/all/16/35208/21492.mvt 200", log);
        Assert.Contains("HTTP /tiles/all/16/35210/21492.mvt 200", log);
        string weather = Regex.Match(log, "cell 3352/21009, (\\w+)").Groups[1].Value;
        Assert.Contains("  WEATHER_TYPS_" + weather + " [ParticleSystem]", output);
        Assert.Matches("35208/21492 \\[MapTile\\]\\n(       \\[MeshFilter, MeshRenderer\\]\\n){7}", output);
        Assert.Contains("35210/21492 [MapTile]", output);
        Assert.Matches("35208/21492 \\[PointsOfInterestTile\\]\\n.*DynamicPointOfInterest\\(Clone\\)(.|\\n)*CellHighlight(.|\\n)*PointsOfInterestMarker\\(Clone\\)", output);
    }

    [Fact]
    public void TheGpsScreenAsksForThePermissionAndGoesAndAFailedLocationShowsTheGpsError()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), "wait 6; dump _gpsScreen; call GpsScreen.OnFullExperienceButton; gps 52.5212 13.4060; wait 2; " +
            "dump _gpsScreen; gps off; call GamePage.OnCheck; wait 6; dump PopupCanvas");
        Assert.Contains("_gpsScreen [GpsScreen]", output);
        Assert.Contains("OnPermissionRequestComplete()GRANTED", output);
        Assert.Contains("dump: no _gpsScreen", output);
        Assert.Contains("GPS_TAP_FULL_EXPERIENCE", GameRun.ServerLog);
        Assert.Contains("WS <- RPC_WS_Spawnables_Get", GameRun.ServerLog);
        Assert.Equal(4, Regex.Matches(output, "3 Failed").Count);
        Assert.Contains("infoHeader [Text \"No location\"]", output);
    }

    /// <summary>
    /// Each pop-up is closed by the game's own Hide (a close tap, or a timed one's countdown end).
    /// </summary>
    [Fact]
    public void TappingARadarEventOrAPointOfInterestShowsItsPopUpWhichItsHideCloses()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), Radar + "tap DynamicPointOfInterest(Clone); tap PointsOfInterestMarker(Clone); wait 1; dump PopupCanvas; " +
            "call PopUpPOI.Hide; wait 0.5; call PopUpPOI.Hide; wait 0.5; dump PopupCanvas");
        Assert.Matches("_headerText \\[Text \"Double everything\"\\]\\n.*_descriptionText \\[Text \"Portals in this cell give twice the rewards while the event runs.\"\\]" +
            "(.|\\n)*_timeLeftText \\[Text \"00:[0-2]\\d:\\d\\d\"\\]", output);
        Assert.Matches("_headerText \\[Text \"Fountain\"\\]\\n.*_descriptionText \\[Text \"Creatures gather where the water springs.\"\\]\\n>", output);
        Assert.DoesNotContain("PopUpPOI", output.Substring(output.LastIndexOf("dump PopupCanvas")));
    }

    /// <summary>
    /// The rainbow token's booster holds only the blue set's monster, new to the player: the rewards
    /// page shows the three creatures after it in its set, and the server stores them with it.
    /// </summary>
    [Fact]
    public void APortalRollsARewardThatIsRerolledAndCollectedAndWithoutEnergyTheNextOneIsRefused()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), Radar + "call RadarPage.OpenPortal; wait 1; call AnimatorEvents.FireEvent EnableNextScreen; wait 1; " +
            "call MinigameRainbowTokenHolder.OnClickColorButton 7; dump _itemList; call Minigame.OnClickOpen; wait 2; " +
            "call RewardsPage.ShowReward; wait 1; dump _minionHolder; call RewardsPage.OnPortalCloseFinished; dump _rerollCosts; call RewardsPage.OnRerollButton; call RewardsPage.OnRerollStartFinished; " +
            "call RewardsPage.OnRewardHide; call RewardsPage.ShowReward; call RewardsPage.OnPortalCloseFinished; call RewardsPage.OnCollectButton; call RewardsPage.OnRewardHide; wait 3; " +
            "call RadarPage.OpenPortal; wait 1; call AnimatorEvents.FireEvent EnableNextScreen; wait 1; call Minigame.OnClickOpen; wait 2; dump PopupCanvas");
        string log = GameRun.ServerLog;
        Assert.Matches("_name \\[Text \"Green souls\"\\]\\n.*_percentage \\[Text \"0%\"\\]", output);
        Assert.Contains("_rerollCosts [Text \"50\"]", output);
        Assert.Matches("_minionHolder \\[\\]\\n  Minion0 \\[Image\\]\\n  Minion1 \\[Image\\]\\n  Minion2 \\[Image\\]", output);
        Assert.DoesNotContain("ArgumentOutOfRangeException", output);
        Assert.Matches("WS -> RPC_WS_Minigame_Response special event DOUBLE_ALL(.|\\n)*RPC_WS_Efficency_Update account \\d+: 5000(.|\\n)*" +
            "minigame: paid 50 SHOP_CURRENCY_SOFT, paid 1 SHOP_CURRENCY_COUNT, got 2 of REWARD_TYPE_CREATURE 301, minion 303, minion 304, minion 306, 1 rerolls(.|\\n)*" +
            "ERROR_NOT_ENOUGH_PORTAL_ENERGY for RPC_WS_Efficency_Use", log);
        Assert.Contains("infoText [Text \"Something went wrong (code 16,", output);
    }

    [Fact]
    public void TheWorldMovementToolMovesASimulatedPlayerThroughTheWorldServer()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.NewDataPath(), "wait 2; text #3 7; text #0 13.4060; text #1 52.5212; wait 1; tap RIGHT; wait 2; " +
            "tap start BOT_SPIRAL_MOVING; wait 4; dump", "DEV_FLWorldMovementGUI");
        Assert.Matches("WS -> RPC_WS_Spawnables_Respond for player 7, cell 3351/21008(.|\\n)*Spawnables_Respond for player 7, cell 3351/21008", GameRun.ServerLog);
        Assert.Contains("DEV_FLWorldMovementGUI RPC_WS_Spawnables_Respond", output);
        Assert.Contains("pos_lon=13.4065", output);
        Assert.Contains("Current Bot state: BOT_SPIRAL_MOVING", output);
        Assert.Contains("SERVER_STATE=", output);
    }
}
