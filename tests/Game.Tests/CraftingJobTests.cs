/*
 * The tests play scripts of semicolon-separated commands (wait, tap, text, call, dump) through
 * GameRun.Play and check two records: the text that the dump commands print, which Play returns,
 * and GameRun.ServerLog, the server's log of messages and results. Most tests start the server and
 * then play a registered data path through Crafting. One test replays the same data path in a
 * second run, and another builds the client's database, keeper and connection by hand and steps
 * the engine itself. The "server" collection keeps xUnit from running these tests in parallel with
 * the other tests of that collection.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The collection and crafting jobs, each run from the start against the stand-in server with a
/// new account: it owns the whole green set 18 (shown first), part of the red sets 1 and 2 (the
/// minion 103 twice, the champion 115 three times) and none of the blue set 4; 30 souls a colour.
/// </summary>
[Collection("server")]
public class CraftingJobTests
{
    /// <summary>
    /// Starts the server and registers a player, whose data path Play receives. The script then
    /// waits five seconds, taps CRAFTINGButton and waits 1.5 s before the test's own commands run.
    /// </summary>
    private static string Crafting(string script)
    {
        GameRun.StartServer();
        return GameRun.Play(GameRun.Registered(), "wait 5; tap CRAFTINGButton; wait 1.5; " + script);
    }

    /// <summary>
    /// Escaping makes brackets, parentheses and arrows in log lines match literally. The count is
    /// of non-overlapping matches, so a log holding "CS &lt;- RPC_CS_Craft" twice gives 2.
    /// </summary>
    private static int Count(string pattern, string text)
    {
        return Regex.Matches(text, Regex.Escape(pattern)).Count;
    }

    [Fact]
    public void BrowsingShowsEachColoursSetsWithTheirProgressAndTheChampionsFusion()
    {
        // The first dump is the set shown on opening (green set 18, "THORNS"). The later dumps
        // follow the switch to red, the second deck and a swipe to the next set.
        string output = Crafting("dump _setName; tap ColorRED; wait 1; tap Deck2; wait 1; tap SwipeRight; wait 1; dump Decks; dump _champion; dump _setName");
        Assert.Contains("_setName [Text \"THORNS\"]", output);
        Assert.Contains("_deckProgressText [Text \"43%\"]", output);
        Assert.Contains("_deckProgressText [Text \"33%\"]", output);
        Assert.Matches("Deck3 \\[Deck, Button \\(disabled\\)\\]", output);
        // Three copies of the champion 115 against its fusion's 2.
        Assert.Contains("count [Text \"3 / 2\"]", output);
        Assert.Contains("_setName [Text \"ASHES\"]", output);
        // A stack frame from SliderManager in the output would mean the swipe threw.
        Assert.DoesNotContain("at SliderManager", output);
    }

    [Fact]
    public void CraftingAMonsterTheFirstTimeBringsItsMinionsAndTooFewSoulsAreRefused()
    {
        // Recipe0 of the unowned blue set is the monster 301. Its 10 souls leave 20 of the 30,
        // fewer than the champion's 40, so the champion's discover button stays disabled. Calling
        // OnFuseButtonPushed directly sends the craft anyway, and the server refuses it.
        string output = Crafting("tap ColorBLUE; wait 1; tap Recipe0; wait 1; dump _resourceCurrencyView; tap _discoverButton; wait 1; " +
            "dump resourceCount; dump _resourceCurrencyView; tap _closeButtonTransform; wait 1; tap ColorBLUE; wait 1; tap _champion; wait 1; " +
            "dump _craftingDiscoveryCostText; tap _discoverButton; wait 1; call CraftingCreatures.OnFuseButtonPushed 1; wait 1; dump PopupCanvas");
        Assert.Contains("resourceCount [Text \"1/1\"]", output);
        // The two soul amounts come from the two _resourceCurrencyView dumps, before and after the
        // discover. Their difference is the recipe's 10.
        MatchCollection souls = Regex.Matches(output, "Blue souls\"\\]\\s*_amountText \\[Text \"(\\d+)\"");
        Assert.Equal(10, int.Parse(souls[0].Groups[1].Value) - int.Parse(souls[1].Groups[1].Value));
        // One of the three minions that come with the first monster.
        Assert.Contains("typeValue=303 count=1", output);
        Assert.Contains("_craftingDiscoveryCostText [Text \"40\"]", output);
        Assert.Contains("infoText [Text \"Something went wrong (code 13, 0). Please restart the game.\"]", output);
        Assert.Contains("CS account 1001 crafted 1 x creature 301 for 10 of currency 6", GameRun.ServerLog);
        Assert.Contains("CS -> RPC_Event_FirstTimeMonster monster 301 with 3 minions", GameRun.ServerLog);
        Assert.Contains("ERROR_NOT_ENOUGHT_RESOURCES for RPC_CS_Craft", GameRun.ServerLog);
        // The champion's disabled discover button sent nothing: only the call did.
        Assert.Equal(2, Count("CS <- RPC_CS_Craft", GameRun.ServerLog));
    }

    [Fact]
    public void TheCraftingPageOpensTheDecksSetAndCraftsAsManyAsTheSoulsPay()
    {
        // CraftingButton opens the set of the deck on show, which is red, with the header
        // "Embers". Recipe1 there is the minion 103.
        string output = Crafting("tap ColorRED; wait 1; tap CraftingButton; wait 1; dump header; tap Recipe1; wait 1; tap _fuseMaxButton; wait 1; dump resourceCount");
        Assert.Contains("StateManager<CRAFTINGMENUSTATE> Changed to: CRAFTRESOURCEPAGE", output);
        Assert.Contains("header [Text \"Embers\"]", output);
        Match crafted = Regex.Match(GameRun.ServerLog, "crafted (\\d+) x creature 103 for (\\d+) of currency 4");
        Assert.True(crafted.Success && int.Parse(crafted.Groups[1].Value) >= 5, GameRun.ServerLog);
        // 103 was held twice before, so the count shown is 2 plus what the server crafted; for
        // example, 6 crafted gives "8/1".
        Assert.Contains("resourceCount [Text \"" + (2 + int.Parse(crafted.Groups[1].Value)) + "/1\"]", output);
    }

    [Fact]
    public void FusingLevelsTheCreatureUpAndTooFewCoinsShowTheNotice()
    {
        // Fusing 103 spends one of its two copies (2 leaves "1/2") and raises it to level 2. After
        // that, the champion of Deck2 costs more coins than are left, so only the notice appears.
        string output = Crafting("tap ColorRED; wait 1; tap Recipe1; wait 1; tap _fusionButton; wait 1; dump resourceCount; dump _levelText; " +
            "tap _closeButtonTransform; wait 1; tap ColorRED; wait 1; tap Deck2; wait 1; tap _champion; wait 1; tap _fusionButton; wait 1; dump PopupCanvas");
        Assert.Contains("resourceCount [Text \"1/2\"]", output);
        Assert.Contains("_levelText [Text \"2\"]", output);
        Assert.Contains("infoHeader [Text \"Not enough coins\"]", output);
        Assert.Contains("CS account 1001 fused creature 103 to level 2 for 1 duplicates and 10 soft currency", GameRun.ServerLog);
        // The refused champion fusion never reaches the server.
        Assert.Equal(1, Count("CS <- RPC_CS_Fusion", GameRun.ServerLog));
    }

    [Fact]
    public void TheInfoButtonShowsTheCreaturesAbilities()
    {
        // Recipe0 of the red set; the popup lists each ability's text.
        string output = Crafting("tap ColorRED; wait 1; tap Recipe0; wait 1; tap InfoButton; wait 1; dump CreatureInfo(Clone)");
        Assert.Contains("Heals your champion by 10.", output);
        Assert.Contains("Deals 8 damage to the rival champion.", output);
        // The popup finishes outside a duel: the monster's picture is copied in, its texture and header arrive from their bundles.
        Assert.Contains("Visualization(Clone) [RawImage", output);
        Assert.DoesNotContain("at CreatureInfo.", output);
    }

    [Fact]
    public void ACompleteSetOpensItsClanStory()
    {
        // The first story tap is on the green set shown on opening.
        string output = Crafting("tap _storyButton; wait 1; dump StoryPage(Clone); tap _closeButtonTransform; wait 1; tap ColorRED; wait 1; tap _storyButton; wait 1");
        Assert.Contains("_clanName [Text \"THE CLAN OF THORNS\"]", output);
        Assert.Contains("_storyText [Text \"Long ago the Clan of Thorns guarded the old forest.\"]", output);
        // The red set is not complete: its story button does nothing.
        Assert.Equal(1, Count("Changed to: STORY", output));
    }

    [Fact]
    public void ACraftKeptWhenTheGameQuitsBeforeConnectingIsSentAtTheNextMainMenu()
    {
        GameRun.StartServer();
        // Both runs use this one data path, so the second run starts from what the first one kept.
        string dataPath = GameRun.Registered();
        // The game quits one frame after the tap: the keeper has stored the craft, its sender has not connected yet.
        string first = GameRun.Play(dataPath, "wait 5; tap CRAFTINGButton; wait 1.5; tap ColorBLUE; wait 1; tap Recipe0; wait 1; tap _discoverButton");
        Assert.Contains("Analytics: Crafting {Creature=1}", first);
        Assert.DoesNotContain("CS <- RPC_CS_Craft", GameRun.ServerLog);
        // The second run never taps discover. The single craft the server logs comes from the kept
        // one.
        string output = GameRun.Play(dataPath, "wait 5; tap CRAFTINGButton; wait 1.5; tap ColorBLUE; wait 1; tap Recipe0; wait 1; dump resourceCount");
        Assert.Contains("CS account 1001 crafted 1 x creature 301 for 10 of currency 6", GameRun.ServerLog);
        Assert.Equal(1, Count("CS <- RPC_CS_Craft", GameRun.ServerLog));
        // The login's data predates the craft; the keeper's sender adds it once the server has it.
        Assert.Contains("resourceCount [Text \"1/1\"]", output);
    }

    /// <summary>
    /// A kept craft whose first try at the main menu finds the crafting server offline goes out again
    /// once the server is back, and then counts on the client.
    /// </summary>
    [Fact]
    public void AKeptCraftSentAgainAfterTheServerWasOfflineCountsOnTheClient()
    {
        // The server is stopped first so that the keeper's first send at the main menu finds it
        // offline. The engine and the keeper are emptied, and a new client database is set as the
        // instance that the client reads.
        GameRun.StopServer();
        EngineHost.Reset();
        RPCKeeper.Clear();
        RPC_LS_ClientDatabaseInit db = RPC_LS_ClientDatabaseInit.instance = new RPC_LS_ClientDatabaseInit();
        Recipe recipe = new Recipe { mID = 301, mResult = new RPC_DATA_RecipeIngredient { mIdResult = 301, mIngredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, mCount = 1 } };
        recipe.mIngredients.Add(new RPC_DATA_RecipeIngredient { mIdResult = 6, mCount = 10 });
        // A resource ingredient counts per recipe: 3 of the 5 held are taken.
        recipe.mIngredients.Add(new RPC_DATA_RecipeIngredient { mIdResult = 20, mIngredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE, mCount = 3 });
        db.ChangeCount(20, 5);
        // The craft is stored for the crafting server before any connection exists, under account
        // 1000.
        RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, new RPC_CS_Craft(1000, RPC_CRAFTING_TYPE.CRAFTING_TYPE_RESOURCE, 1, recipe));
        new GameObject("Utility").AddComponent<Utility>();
        LIVE_TCP_Connection_CS cs = new GameObject("cs").AddComponent<LIVE_TCP_Connection_CS>();
        // The connection is aimed at the crafting server's localhost port.
        cs.setConnectionData(new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_CRAFTING, "127.0.0.1",
            ConnectionManager.getPort(FL_SERVER.FL_SERVER_CRAFTING, CONNECTION_MODE.LOCALHOST)));
        // Entering MAINMENU starts the kept craft's send. One second passes with the server down,
        // and then the server starts.
        GamestateManager.ChangeGamestateTo(GAMESTATE.MAINMENU);
        EngineHost.RunFor(1f);
        GameRun.StartServer();
        // Steps in 0.1 s slices, stopping after at most 10 s or once creature 301 reaches the
        // collection. The Reset afterwards leaves the engine empty for the tests that follow.
        for (int i = 0; i < 100 && !db.collectedCreatures.ContainsKey(301); i++)
            EngineHost.RunFor(0.1f);
        EngineHost.Reset();
        Assert.Contains("CS account 1000 crafted 1 x creature 301", GameRun.ServerLog);
        Assert.Equal(1, db.collectedCreatures[301].count);
        // 5 held minus the 3 taken leaves 2.
        Assert.Equal(2, db.getResourceCountFromID(20));
    }

    [Fact]
    public void TheFusionSelfTestReadsAndFusesACreature()
    {
        GameRun.StartServer();
        // "text #0 103" enters creature 103 into the first input field of the tool named by Play's
        // third argument. The taps then read the creature's fusion data and raise its level.
        string output = GameRun.Play(GameRun.Registered(), "wait 5; text #0 103; wait 0.5; tap GetCreatureFusionData; wait 1; tap IncreaseCreatureLevelLocal; wait 1",
            "UnitTest_FusionMaster");
        // Each (.|\n)* lets a gap span lines, so the id, level 1, FUSABLE, the success callback
        // and level 2 must appear in that order.
        Assert.Matches("id = 103(.|\\n)*Level = 1(.|\\n)*fusionStatus = FUSABLE(.|\\n)*DEV_OnFuseSuccess(.|\\n)*Level = 2", output);
        Assert.Contains("CS account 1001 fused creature 103 to level 2", GameRun.ServerLog);
    }
}
