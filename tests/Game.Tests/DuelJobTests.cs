/*
 * Each test plays a script and checks both the scene dumps that Play returns and
 * GameRun.ServerLog. Log patterns joined by (.|\n)* require messages in that order, even across
 * lines. DeckSelection brings a new player to the duel section's deck selection page, and Duel
 * continues from there into a running duel. Two tests start the server more than once: once
 * without a duel server to see the refusal, and once for each of the two developer duel tools,
 * which connect without the normal menus.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The duel jobs, each run from the start against the stand-in server: a new player registers,
/// opens the duel section and (for the duel jobs) names itself when matchmaking asks for a name.
/// The stand-in opponent plays a minion of its hand and passes; both champions start with 24 hp, a
/// champion hits for 12 and a minion for 4.
/// </summary>
[Collection("server")]
public class DuelJobTests
{
    /// <summary>
    /// Registers by calling TutorialManager.OnRegister and opens the duel section. The trailing ";
    /// " lets commands be appended.
    /// </summary>
    const string DeckSelection = "wait 4; call TutorialManager.OnRegister; wait 6; tap DUELButton; wait 2; ";
    /// <summary>
    /// Names the player "Hero", closes the name popup by calling DestroyPopUp, then allows six
    /// seconds for matchmaking and the duel to load. Another test uses
    /// Duel.Substring(DeckSelection.Length) to slip a dump in between the two parts.
    /// </summary>
    const string Duel = DeckSelection + "tap _fightButton; wait 1; text _nameInput Hero; tap _confirmButton; wait 1; " +
        "call TutorialNameInput.DestroyPopUp; wait 6; ";

    [Fact]
    public void ChoosingADeckFindsAMatchAfterTheNameAndWithoutDuelServerShowsTheNotice()
    {
        // Without a duel server, matchmaking answers ERROR_NO_DS_AVAILABLE. The client then shows
        // an info box and never enters MATCH_MAKING.
        GameRun.StartServer("--no-duel-server");
        string refused = GameRun.Play(GameRun.NewDataPath(), DeckSelection + "tap _fightButton; wait 1; dump PopupCanvas");
        Assert.Contains("ERROR_NO_DS_AVAILABLE for RPC_MMS_Client_Connect", GameRun.ServerLog);
        Assert.Contains("InfoBox(Clone) [InfoManager, Animation]", refused);
        Assert.DoesNotContain("Changed to: MATCH_MAKING", refused);

        GameRun.StartServer();
        // Next then Prev returns to the first deck, "THORNS". The first fight tap has no name yet,
        // which brings the name popup, where "admin" is refused before "Hero" is taken. Twenty
        // healText dumps 0.4 s apart cover 8 s of the duel's start.
        string output = GameRun.Play(GameRun.NewDataPath(), DeckSelection + "call DeckSelectionPage.NextClicked; call DeckSelectionPage.PrevClicked; " +
            "dump _deckSelection; tap _fightButton; wait 1; text _nameInput admin; tap _confirmButton; wait 1; text _nameInput Hero; tap _confirmButton; wait 1; " +
            "call TutorialNameInput.DestroyPopUp; wait 2; dump MatchMakingPage(Clone); " + string.Concat(Enumerable.Repeat("wait 0.4; dump healText; ", 20)) + "dump DuellPage(Clone)");
        Assert.Matches("ERROR_NAME_IS_FORBIDDEN for RPC_LS_Player_NameChange(.|\\n)*EXCECUTED_SUCCESS for RPC_LS_Player_NameChange", GameRun.ServerLog);
        Assert.Contains("_nameText [Text \"THORNS\"]", output);
        Assert.Matches("ERROR_NO_PLAYERNAME_SET for RPC_MMS_Client_Connect(.|\\n)*LS <- RPC_LS_Player_NameChange(.|\\n)*MMS -> RPC_MMS_Client_Connect_Response for Hero" +
            "(.|\\n)*MMS -> RPC_MMS_ConnectionData_DS duel 1(.|\\n)*DS <- RPC_DS_Client_Connect(.|\\n)*DS -> RPC_DS_Loop_Init", GameRun.ServerLog);
        Assert.Contains("_playerName [Text \"Hero\"]", output);
        Assert.Contains("_playerName [Text \"Sparring Partner\"]", output);
        Assert.Contains("StateManager<DUEL_MENU_STATE> Changed to: DUEL", output);
        Assert.Contains("enemyNameLabel [Text \"Sparring Partner\"]", output);
        // The champions' first health shows no heal.
        Assert.DoesNotContain("healText [Text \"25\"]", output);
        // Both hands are dealt their minions; the start clip has the board built up.
        Assert.Matches("ownHandHolderLeft \\[[^\\]]*\\]\\n *BoardMinion\\(Clone\\) \\[Button, Minion", output);
        Assert.Matches("enemyHandHolderLeft \\[[^\\]]*\\]\\n *BoardMinion\\(Clone\\) \\[Button, Minion", output);
        // Minion cards found across both hands and the board.
        Assert.Equal(8, Regex.Matches(output, "BoardMinion\\(Clone\\) \\[").Count);
        Assert.Equal(16, Regex.Matches(output, "BoardMonster\\(Clone\\) [^\\n]*\\n *Visualization ").Count);
    }

    [Fact]
    public void TapsOnCardsAnswerTheInputRequestsTheTurnEndsAndTheChampionsHealthFollowsTheServer()
    {
        GameRun.StartServer();
        // The first endTurn tap comes before the turn's pick. Tapping ownChampion answers the
        // activate request: the champion's 12 takes the opponent from 24 to "12 / 24". After the
        // opponent's turn, tapping a board monster answers the show request with an 8-point hit.
        string output = GameRun.Play(GameRun.NewDataPath(), Duel + "dump turnText; tap endTurn; wait 0.5; tap ownChampion; wait 2.5; " +
            "dump enemyChampion/lifeText; tap endTurn; wait 1.5; tap DuellPage(Clone)/BoardRow(Clone)/BoardMonster(Clone); wait 2.5; dump DuellPage(Clone)");
        Assert.Matches("turnText \\[Text \"[^\"]+\"\\]", output);
        Assert.Contains("lifeText [Text \"12 / 24\"]", output);
        Assert.Matches("DS -> RPC_DS_Action_Request_ActivateGUID to 1001(.|\\n)*DS <- RPC_DS_Action_TimeLeft_Request(.|\\n)*DS -> RPC_DS_Action_TimeLeft_Response" +
            "(.|\\n)*DS <- RPC_DS_Action_InputResponse(.|\\n)*hits Sparring Partner for 12, hp 12(.|\\n)*DS <- RPC_DS_Action_TurnEnd(.|\\n)*turn 2 for Sparring Partner" +
            "(.|\\n)*turn 3 for Hero(.|\\n)*DS -> RPC_DS_Action_ShowGUID to 1001(.|\\n)*hits (Hero|Sparring Partner) for 8", GameRun.ServerLog);
        // 12 / 24 if the 8 went to Hero's side, or 12 - 8 = 4 if it went to the opponent's
        // champion.
        Assert.Matches("lifeText \\[Text \"(12 / 24|4 / 24)\"\\]", output);
        // The end of the turn waits for the turn's pick.
        Assert.Single(Regex.Matches(GameRun.ServerLog, "DS <- RPC_DS_Action_TurnEnd"));
    }

    [Fact]
    public void SurrenderingAfterTheConfirmationForfeitsEndsTheMatchAndTheEndLeavesToTheDecks()
    {
        GameRun.StartServer();
        // Surrender first asks through a question box, and _acceptButton confirms it.
        // BackToDeckSelection leaves the end-of-match page.
        string output = GameRun.Play(GameRun.NewDataPath(), Duel + "tap surrender; wait 1; dump PopupCanvas; tap _acceptButton; " +
            "wait 2; dump Canvas; call EndOfMatchPage.BackToDeckSelection; wait 2; dump Canvas");
        Assert.Contains("QuestionBox(Clone) [InfoManager, Animation]", output);
        Assert.Contains("DS duel 1 ends: Hero SURRENDER (FORFEIT)", GameRun.ServerLog);
        Assert.Contains("StateManager<DUEL_MENU_STATE> Changed to: END_OF_MATCH", output);
        Assert.Contains("_resultDefeatReference [Result]", output);
        Assert.Contains("_valueText [Text \"-10\"]", output);
        // Only the text after the last Canvas dump is searched, which is the dump taken after
        // leaving the match.
        Assert.Contains("DeckSelectionPage(Clone) [DeckSelectionPage]", output.Substring(output.LastIndexOf("> dump Canvas")));
    }

    [Fact]
    public void TheEndOfAWonMatchCreditsTheRewardAndRatingAndStartsARematch()
    {
        GameRun.StartServer();
        // The first dump records the coins on the deck selection page. The drag plays a minion and
        // tapping ownChampion hits for 12. Dragging the champion's icon then hits the opponent,
        // who is at 8, and ends the match by death. BackToMatchMaking starts the rematch.
        string output = GameRun.Play(GameRun.NewDataPath(), DeckSelection + "dump _currencyController; " + Duel.Substring(DeckSelection.Length) +
            "drag ownHandHolderLeft/BoardMinion(Clone)/Visualization DuellPage(Clone); wait 2.5; tap ownChampion; wait 2.5; tap endTurn; wait 3; dump DuellPage(Clone); " +
            "drag ownChampion/Icon DuellPage(Clone); wait 3; dump EndOfMatchPage(Clone); call EndOfMatchPage.BackToMatchMaking; wait 6; dump DuellPage(Clone)/ownEloLabel");
        // A minion played by the drag hits for 4, the opponent's minion too; each hand has one less.
        Assert.Matches("DS <- RPC_DS_Action_InputResponse\\n(.|\\n)*DS duel 1: \\d+ hits Sparring Partner for 4, hp 20(.|\\n)*hits Sparring Partner for 12" +
            "(.|\\n)*DS duel 1: \\d+ hits Hero for 4, hp 20", GameRun.ServerLog);
        Assert.Contains("lifeText [Text \"8 / 24\"]", output);
        // Eight minion cards before, minus the one each side played.
        Assert.Equal(6, Regex.Matches(output, "BoardMinion\\(Clone\\) \\[").Count);
        Assert.Contains("DS duel 1 ends: Hero WIN (DEATH)", GameRun.ServerLog);
        Assert.Contains("_resultVictoryReference [Result]", output);
        Assert.Contains("_countText [Text \"50\"]", output);
        Assert.Contains("_valueText [Text \"+12\"]", output);
        Assert.Matches("_xpBadge \\[XpBadge\\]\\n *_valueText \\[Text \"\\+[1-9]", output);
        // The coins before the match (deck selection page) and after the reward.
        MatchCollection coins = Regex.Matches(output, "_softCurrencyView \\[CurrencyView, Button\\]\\n.*\\n.*\\n *_amountText \\[Text \"(\\d+)\"");
        // The first match is the deck selection page's balance and the last is the balance after
        // the reward. The difference must be the 50 that _countText shows.
        Assert.Equal(int.Parse(coins[0].Groups[1].Value) + 50, int.Parse(coins[coins.Count - 1].Groups[1].Value));
        // The rematch's duel shows the rating the server kept.
        Assert.Matches("MMS -> RPC_MMS_ConnectionData_DS duel 2(.|\\n)*DS duel 2: Hero \\(1001\\) joins", GameRun.ServerLog);
        // 1012 is the rating before the match plus the +12, so the kept rating started at 1000.
        Assert.Contains("ownEloLabel [Text \"1012\"]", output);
    }

    [Fact]
    public void TheSeasonViewSwitchesToTheLastSeasonAndBackFetchingTheLeaderboard()
    {
        GameRun.StartServer();
        // The first switch shows the last season; the second switch returns to the current season
        // and fetches the leaderboard.
        string output = GameRun.Play(GameRun.NewDataPath(), DeckSelection + "dump _seasonView; dump _eloRewardViews; dump _leaderBoardStatsView; call DeckSelectionPage.SwitchSeasonView; wait 1; " +
            "dump _seasonView; call DeckSelectionPage.SwitchSeasonView; wait 2; dump _seasonView");
        // Only the text of the first _seasonView dump, up to the _eloRewardViews dump, so the
        // countdown is checked before any switch.
        string first = output.Substring(output.IndexOf("> dump _seasonView"), output.IndexOf("> dump _eloRewardViews") - output.IndexOf("> dump _seasonView"));
        Assert.Matches("_durationUntilSeasonEnds \\[Text \"[^\"]* \\d+:\\d\\d:\\d\\d\"\\]", first);
        Assert.Contains("_elo [Text \"1400\"]", output);
        Assert.Contains("_valueWins [Text \"4\"]", output);
        // The last season's duration shows no digits, unlike the h:mm:ss countdown.
        Assert.Matches("_durationUntilSeasonEnds \\[Text \"[^\"0-9]+\"\\]", output);
        Assert.Contains("PS -> RPC_PS_Leaderboard_Update for account 1001", GameRun.ServerLog);
        Assert.Matches("_durationUntilSeasonEnds \\[Text \"[^\"]* \\d+:\\d\\d:\\d\\d\"\\]", output);
        Assert.Contains("_listPlayerName [Text \"Ayla\"]", output);
    }

    [Fact]
    public void TheDeveloperDuelToolsPlayAStandInMatchToItsEnd()
    {
        GameRun.StartServer();
        // "text #1 5" fills the second input field; the log shows this joining as player 5. The
        // tool then joins duel 7 as P2, finishes the map load and answers with card 10. Three turn
        // ends follow, and the match ends with BOARD_FINISHED.
        string gui = GameRun.Play(GameRun.NewDataPath(), "text #1 5; wait 0.2; text DuelId 7; tap connectP2; wait 1; tap finishMapLoadP2; wait 1; " +
            "text InputResponse 10; call FLDuellDebugGUI.sendRPC_InputResponse_P2; wait 0.5; " +
            "call FLDuellDebugGUI.sendRPC_EndTurn_P2; wait 0.5; call FLDuellDebugGUI.sendRPC_EndTurn_P2; wait 0.5; call FLDuellDebugGUI.sendRPC_EndTurn_P2; " +
            "wait 1; dump Log", "FLDuellDebugGUI");
        Assert.Contains("DS duel 7: Player 5 (5) joins against Sparring Partner", GameRun.ServerLog);
        Assert.Matches("DS <- RPC_DS_Action_InputResponse\\n(.|\\n)*DS duel 7: 10 hits Sparring Partner for 8", GameRun.ServerLog);
        Assert.Contains("DS duel 7 ends: Player 5 LOSE (BOARD_FINISHED)", GameRun.ServerLog);
        Assert.Contains("RPC_DS_Action_EndOfMatch", gui);

        GameRun.StartServer();
        // The controller tool joins through matchmaking as player 7 and gets duel 1. It activates
        // card 10, selects card 16, and ends turns until the match is won.
        string controller = GameRun.Play(GameRun.NewDataPath(), "text PlayerID 7; call FLDuelDebugController.OnConnectClicked; wait 3; " +
            "call FLDuelDebugController.OnMapInitFinishedClicked; wait 1; text ActivateGUID 10; call FLDuelDebugController.OnSendActivateClicked; wait 0.5; " +
            "call FLDuelDebugController.OnEndTurnClicked; wait 0.5; text SelectGUIDs 16; call FLDuelDebugController.OnSendSelectClicked; wait 0.5; " +
            "call FLDuelDebugController.OnEndTurnClicked; wait 0.5; call FLDuelDebugController.OnEndTurnClicked; wait 1; dump Log", "FLDuelDebugController");
        Assert.Matches("MMS -> RPC_MMS_ConnectionData_DS duel 1(.|\\n)*DS duel 1: Player 7 \\(7\\) joins(.|\\n)*" +
            "DS <- RPC_DS_Action_InputResponse\\n(.|\\n)*DS duel 1: 10 hits(.|\\n)*DS <- RPC_DS_Action_InputResponse\\n(.|\\n)*DS duel 1: 16 hits" +
            "(.|\\n)*DS duel 1 ends: Player 7 WIN", GameRun.ServerLog);
        Assert.Contains("result=WIN", controller);
    }
}
