using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The first-run tutorial, walked from a fresh start to the registration. Taps on the click overlay
/// only where the step turns it on, taps on the duels' cards and a drag of a minion; a step's own
/// buttons and the animation events the stand-in does not fire (a rewards page's reveals, the end
/// of a duel) are reached with `call`.
/// </summary>
[Collection("server")]
public class TutorialJobTests
{
    private static readonly string[] Walk = new[]
    {
        // 01 two pictures, 02 location permission, 03 first booster.
        "wait 4", "tap ClickOverlay", "tap ClickOverlay", "wait 0.2", "call Tutorial_Step_02.OnFullExperienceButton", "wait 4",
        "call TutorialRewardsPage.ShowReward", "call TutorialRewardsPage.Continue", "call TutorialRewardsPage.OnRewardHide",
        // 04 first duel: two advisor texts, the opponent uncovers cards 0 and 4 (no pair), the player is
        // led to 2 and 6 (a pair), then uncovers 1 and 3 (no pair); the opponent pairs 0 and 1 and wins.
        "wait 5", "tap ClickOverlay", "tap ClickOverlay", "wait 10", "tap CTMonster(Clone)#2", "wait 0.5", "tap CTMonster(Clone)#6",
        "wait 7", "tap CTMonster(Clone)#1", "wait 0.5", "tap CTMonster(Clone)#3", "wait 10",
        "dump _playerChampion", "call Tutorial_Step_04.NextState", "tap ClickOverlay", "wait 0.2",
        // 05 second booster, 06 and 07 the clan, 08 the fusion.
        "call TutorialRewardsPage.ShowReward", "call TutorialRewardsPage.Continue", "call TutorialRewardsPage.OnRewardHide", "wait 0.2",
        "call Tutorial_Step_06.NextState", "wait 0.2", "call Tutorial_Step_07.NextState", "wait 0.2",
        "call Tutorial_Step_08.UpdateCreature", "tap ClickOverlay",
        // 09 second duel: the player's first pair beats the opponent.
        "wait 10", "tap CTMonster(Clone)#0", "wait 0.5", "tap CTMonster(Clone)#1", "wait 6",
        "dump _enemyChampion", "call Tutorial_Step_09.NextState", "tap ClickOverlay", "wait 0.2",
        // 10 third booster, 11 the radar and the minigame's transition, 12 to 15 texts, decks, overview.
        "call TutorialRewardsPage.ShowReward", "call TutorialRewardsPage.Continue", "call TutorialRewardsPage.OnRewardHide", "wait 0.5",
        "call Tutorial_Step_11.OnClickMinigame", "wait 0.5", "call AnimatorEvents.FireEvent EnableNextScreen", "tap ClickOverlay",
        "tap ClickOverlay", "call Tutorial_Step_11.NextState", "wait 0.2", "call Tutorial_Step_12.IncreaseIndex", "call Tutorial_Step_13.IncreaseIndex",
        "call Tutorial_Step_13.IncreaseIndex", "wait 0.2", "call Tutorial_Step_14.NextState", "wait 0.2", "call Tutorial_Step_15.NextState",
        // 16 two summons, 17 two texts.
        "wait 0.2", "call Tutorial_Step_16.CraftCreature", "wait 2", "call Tutorial_Step_16.CraftCreature", "wait 2.5", "tap ClickOverlay",
        "wait 0.2", "tap ClickOverlay", "tap ClickOverlay",
        // 18 third duel: the opponent uncovers two cards it picks at random; the player taps the advisor's
        // text, plays the minion it points at and taps the covered cards; the opponent's pair of creature 0
        // then beats the player.
        "wait 20", "tap ClickOverlay", "wait 0.5", "drag CTMinion(Clone)#0 CreatureActivator", "wait 4",
    }.Concat(TapEveryCard()).Concat(new[]
    {
        "wait 10", "dump _playerChampion", "call Tutorial_Step_18.NextState", "tap ClickOverlay", "wait 0.2",
        // 19 fourth booster, 20 summon, 21 resource craft, 22 minigame booster, 24 the story, 23 register.
        "call TutorialRewardsPage.ShowReward", "call TutorialRewardsPage.Continue", "call TutorialRewardsPage.OnRewardHide", "wait 0.2",
        "call Tutorial_Step_20.CraftCreature", "wait 3.5", "tap ClickOverlay", "wait 0.2", "call Tutorial_Step_21.CraftResource", "wait 5.5",
        "call Tutorial_Step_21.NextState", "wait 0.2", "call Tutorial_Step_22.OnMinigameEnterFinished", "tap ClickOverlay",
        "call TutorialRewardsPage.ShowReward", "call TutorialRewardsPage.Continue", "call TutorialRewardsPage.OnRewardHide", "wait 0.2",
        "call Tutorial_Step_24.NextClicked", "call Tutorial_Step_24.NextState", "wait 6",
    }).ToArray();

    /// <summary>
    /// Three rounds of taps over the twelve cards: a covered card the player may pick turns; the others
    /// take no tap. Where the cards make a pair, the board opens again and a later round goes on.
    /// </summary>
    private static IEnumerable<string> TapEveryCard()
    {
        return Enumerable.Range(0, 36).SelectMany(i => new[] { "tap CTMonster(Clone)#" + i % 12, "wait 0.5" });
    }

    [Fact]
    public void NewPlayerWalksTheTutorialIsRegisteredAndLogsInOnTheNextStart()
    {
        GameRun.StartServer();
        string dataPath = GameRun.NewDataPath();
        string output = GameRun.Play(dataPath, string.Join("; ", Walk));

        // Every step is shown in order (24, the story, before 23, the registration) and tracked.
        Assert.Matches(string.Join("(.|\\n)*", new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 24, 23 }
            .Select(n => "Step=Step_TUTORIAL_STATE_" + n.ToString("00"))), output);
        Assert.DoesNotContain("EXCEPTION", output);
        string log = GameRun.ServerLog;
        foreach (int step in Enumerable.Range(1, 24))
        {
            Assert.Matches("TUTORIAL/TUTORIAL_STEP player 0; .*TUTORIAL_STEP: " + step + "\\r?\\n", log);
        }
        Assert.Contains("TUTORIAL/GPS player 0", log);
        Assert.Contains("TUTORIAL_COMBAT: 1; TUTORIAL_COMBAT_TURN: 1", log);
        Assert.Contains("TUTORIAL_COMBAT: 2; TUTORIAL_COMBAT_TURN: 1", log);
        Assert.Contains("TUTORIAL_COMBAT: 3; TUTORIAL_COMBAT_TURN: 1", log);
        Assert.Contains("drag: CTMinion(Clone)#0 -> DragHandler onto CreatureActivator", output);

        // Duel 1 is lost (the opponent's pair), duel 2 won, duel 3 lost to the opponent's pair of creature 0.
        Assert.Equal(2, Regex.Matches(output, "_playerChampion \\[CombatTutorialChampion\\]\\r?\\n(  .*\\n)*?  lifeText \\[Text \"0 / 100\"\\]").Count);
        Assert.Matches("_enemyChampion \\[CombatTutorialChampion\\]\\r?\\n(  .*\\n)*?  lifeText \\[Text \"0 / 100\"\\]", output);

        // The core bundles come with the first step, before the second (the first step's tracking and the first
        // bundle travel side by side); the end registers the player, and the game starts again and logs in.
        Assert.Matches("TUTORIAL_STEP: 0\\r?\\n(.|\\n)*HTTP /bundles/landingpage.core 200(.|\\n)*TUTORIAL_STEP: 2\\r?\\n(.|\\n)*" +
            "LS <- RPC_LS_Player_Registration(.|\\n)*LS <- RPC_LS_Player_Login", log);
        Assert.Contains("Gamestate changed to: MAINMENU", output);

        string second = GameRun.Play(dataPath, "wait 5");
        Assert.Contains("Gamestate changed to: LOGIN", second);
        Assert.DoesNotContain("Gamestate changed to: REGISTER", second);
    }
}
