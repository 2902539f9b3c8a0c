/*
 * Builds a one-creature fusion database and checks FusionMaster against it: level values, fusion
 * status, and the fuse request and reply. The database is made by writing fields into an
 * RPC_Builder and reading them back through the data constructors. The constructor installs db as
 * the client database and calls FusionMaster.Init, and Dispose calls Cleanup so no static state
 * carries over to the next test. Own and SC change the owned count, level and currency in db
 * between calls to At.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = CREATURE_FUSION_STATUS;

// FusionMaster's rules on one monster: HP 100 with its own HP bonus 0.25 a level, the only recipe of the first set of
// the first colour (so tier 1), whose fusion table gives +0.25 HP a level, max level 3, and needs 2 duplicates and
// 50 soft currency at level 1, 3 and 80 at level 2.
public class FusionTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this counter gives each test its own creature
    /// id.
    /// </summary>
    static int nextId = 10;
    readonly int id = nextId++; // FusionMaster's cache is static: a new creature id per test
    readonly RPC_LS_ClientDatabaseInit db = new RPC_LS_ClientDatabaseInit();

    public FusionTests()
    {
        const byte Monster = (byte)CREATURE_TYPE.CREATURE_TYPE_MONSTER;
        // The fields must be written in exactly the order the three constructors below read them,
        // because they consume one stream one after another.
        var b = new RPC_Builder();
        b.Write_UINT2((ushort)id); U8(b, 1, 1, Monster, 1, (byte)CREATURE_STATE.HP); b.Write_UINT2(100);
        U8(b, 1, (byte)CREATURE_BONUS.OWN_HP); b.Write_UFLOAT4(0.25f); U8(b, 0); b.Write_UINT2(0); b.Write_UINT2(0);

        U8(b, 1, 1); b.Write_UINT2(7); U8(b, 1);
        new Recipe { mResult = new RPC_DATA_RecipeIngredient { mIdResult = id, mIngredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, mCount = 1 } }.AddTo(b);

        U8(b, 1, 1, 3, 2, 1); b.Write_UINT2(2); U8(b, 2); b.Write_UINT2(3);
        U8(b, 1, Monster, 2, 1); b.Write_UINT2(50); U8(b, 2); b.Write_UINT2(80);
        U8(b, 1, Monster, 3, 1, Monster, 1, (byte)CREATURE_GLOBALUPGRADE_PER_LEVEL.HP); b.Write_UFLOAT4(0.25f);

        byte[] bytes = b.GetStream();
        // Reading the written bytes back through a read-state builder runs the same parsing the
        // client uses on a database init.
        var r = new RPC_Builder(bytes, bytes.Length, RPC_BUILDER_STATE.READ);
        db.laborData.creatures.Add(new CraftingCreature(r));
        db.laborData.craftingSetsCreatures.Add(new CraftingSetColor(r));
        db.fusionData = new RPC_DATA_FusionData(r);
        // The instance is set before Init, so FusionMaster and the status checks see this db.
        RPC_LS_ClientDatabaseInit.instance = db;
        FusionMaster.Init(db);
    }

    public void Dispose() => FusionMaster.Cleanup();

    static void U8(RPC_Builder b, params byte[] values) { foreach (byte v in values) b.Write_UINT1(v); }
    CreatureFusionData At(int level) => FusionMaster.GetCreatureFusionData(id, level);
    static (int, int, int, int) Values(CreatureFusionData c) => (c.HP, c.HPNextLevel, c.CostSC, c.DuplicatesNeeded);
    /// <summary>
    /// Replaces any earlier entry for the creature, so each call sets count and level outright.
    /// </summary>
    void Own(int count, int level) => db.collectedCreatures[id] = new PlayerCollectedCreature(id, count, level);
    int SC { get => db.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent; set => db.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent = value; }

    [Fact]
    public void ValuesFollowTheLevelStopAtMaxLevelAndAreHandedOutAsCopies()
    {
        // HP = 100 × (1 + 0.25 + 0.25)^(level−1), level 0 counting as 1; cost and duplicates to leave the level.
        Assert.Equal((100, 100, 0, 1), Values(At(0)));
        // At level 1: 100 × 1.5 = 150 next, costing 50 and 2 duplicates.
        Assert.Equal((100, 150, 50, 2), Values(At(1)));
        // 150 × 1.5 = 225 for level 3, costing 80 and 3 duplicates.
        Assert.Equal((150, 225, 80, 3), Values(At(2)));
        Assert.Equal((225, 0, 0, 0), Values(At(3)));
        // Levels above the maximum of 3 are clamped to 3.
        Assert.Equal(3, At(9).Level);

        // Changing the returned object must not change what a later call returns.
        CreatureFusionData copy = At(2);
        copy.HP = 1; copy.CostSC = 1; copy.calculationFormula.Clear();
        Assert.Equal((150, 225, 80, 3), Values(At(2)));
        Assert.NotEmpty(At(2).calculationFormula);
    }

    [Fact]
    public void StatusChecksObtainedThenMaxedThenDuplicatesThenSoftCurrency()
    {
        // Not owning the creature comes first, before any other check.
        Assert.Equal(S.NOT_FUSABLE_OBTAIN, At(-1).fusionStatus);
        Own(0, 3);
        Assert.Equal(S.MAXED, At(-1).fusionStatus);
        Own(1, 1); SC = 0;
        Assert.Equal(S.NOT_FUSABLE_DUPLICATES, At(-1).fusionStatus);
        Own(2, 1); SC = 49;
        Assert.Equal(S.NOT_FUSABLE_SC, At(-1).fusionStatus);
        SC = 50;
        Assert.Equal((S.FUSABLE, 2), (At(-1).fusionStatus, At(-1).DuplicatesAvailable));
    }

    [Fact]
    public void OnlyAFusableCreatureIsSentAndOnlyASuccessReplyLevelsItUpAndPays()
    {
        var failed = new List<S>();
        CreatureFusionData fused = null;
        FusionMaster.FuseFailDelegate onFail = s => failed.Add(s);
        FusionMaster.FuseSuccessDelegate onSuccess = c => fused = c;
        FusionMaster.eventFuseFail += onFail;
        FusionMaster.eventFuseSuccess += onSuccess;
        // The crafting connection sits on an inactive object: its send coroutine does not start, no server is needed.
        var go = new GameObject("cs");
        go.SetActive(false);
        LIVE_TCP_Connection_CS.instance = go.AddComponent<LIVE_TCP_Connection_CS>();

        Own(5, 1); SC = 49;
        // 49 is below the cost of 50, so the fuse fails at once and nothing is sent.
        FusionMaster.Fuse(At(-1));
        Assert.Equal(new[] { S.NOT_FUSABLE_SC }, failed);
        Assert.False(FusionMaster.FusionInProgress);

        SC = 70;
        // 70 covers the cost, so the request is sent and stays in progress until a reply arrives.
        FusionMaster.Fuse(At(-1));
        Assert.True(FusionMaster.FusionInProgress);
        // A failed reply leaves level 1, count 5 and 70 currency, and reports INVALIDE.
        Reply(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL);
        Assert.Equal((1, 5, 70, false), (db.collectedCreatures[id].currentLevel, db.collectedCreatures[id].count, SC, FusionMaster.FusionInProgress));
        Assert.Equal(new[] { S.NOT_FUSABLE_SC, S.INVALIDE }, failed);
        // A success levels the creature to 2 and pays: count 5 − 2 = 3, currency 70 − 50 = 20.
        Reply(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS);
        Assert.Equal((2, 3, 20, false), (db.collectedCreatures[id].currentLevel, db.collectedCreatures[id].count, SC, FusionMaster.FusionInProgress));
        Assert.Equal(2, fused.Level);

        // The events are static, so the handlers are removed so that later tests do not record
        // into this list.
        FusionMaster.eventFuseFail -= onFail;
        FusionMaster.eventFuseSuccess -= onSuccess;
        LIVE_TCP_Connection_CS.instance = null;
    }

    /// <summary>
    /// Feeds a fusion reply straight to NetworkResponseManager, carrying the creature id as the
    /// additional value.
    /// </summary>
    void Reply(RPC_RECEIVE_STATE state) => NetworkResponseManager.HandleRPCResponse(new RPC_Received_State
    {
        receive_state = state, received_rpc = FL_RPCTYPE.FL_RPCTYPE_CS_FUSION, additional_value = (uint)id
    });
}
