/*
 * Builds the player database that QuestManager and XpManager read, sets it as
 * RPC_LS_ClientDatabaseInit.instance, then drives the managers and checks counted progress and
 * raised events. The quest test writes a five-quest collection with RPC_Builder and reads it back
 * in READ state. The XP test passes a hand-built level-up RPC to NetworkResponseManager. Both
 * tests replace shared static instances, so the XP test unhooks its handlers and clears them at
 * its end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the profile jobs rest on: quest progress counted by QuestManager.TriggerQuest, and
/// XpManager's level-up check and queue.
/// </summary>
public class ProfileRuleTests
{
    [Fact]
    public void TriggerQuestCountsOnlyOpenQuestsOfItsTypeColoursApartAndAWinRowFromAfterTheLastLoss()
    {
        // RPC_DATA_Questdata_Collection: u8 in tutorial | u8 slots | u8 n × quest (u16 id | u8 difficulty | u8 type | u8 mode | u32 amount | u8 tier | u16 slot).
        var b = new RPC_Builder();
        // Not in tutorial, five slots and five quests. Each quest's written amount is its target,
        // and slot i+1 places it, so slots 1 to 5 follow the array order.
        b.Write_UINT1(0); b.Write_UINT1(5); b.Write_UINT1(5);
        var quests = new[] { (QUEST_TYPE.FIND_EVERY_COLOR, 2u), (QUEST_TYPE.FIND_ANY_COLOR, 3u), (QUEST_TYPE.WIN_MATCHES_IN_ROW, 3u),
            (QUEST_TYPE.CRAFT_MINION, 2u), (QUEST_TYPE.CRAFT_MINION, 9u) };
        for (int i = 0; i < quests.Length; i++)
        {
            b.Write_UINT2((ushort)(901 + i)); b.Write_UINT1(1); b.Write_UINT1((byte)quests[i].Item1); b.Write_UINT1(1);
            b.Write_UINT4(quests[i].Item2); b.Write_UINT1(1); b.Write_UINT2((ushort)(i + 1));
        }
        var db = new RPC_LS_ClientDatabaseInit();
        db.playerData.mQuests = new RPC_DATA_Questdata_Collection(new RPC_Builder(b.GetStream(), b.GetStream().Length, RPC_BUILDER_STATE.READ));
        RPC_LS_ClientDatabaseInit.instance = db;
        QuestManager.Instance.Init();
        QuestManager q = QuestManager.Instance;
        // Init has stored a prefs entry for quest 903, the win-row quest.
        Assert.True(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("3_QUEST_903"));

        q.TriggerQuest(QUEST_TYPE.FIND_EVERY_COLOR, 2, SET_COLOR.SET_COLOR_RED);
        q.TriggerQuest(QUEST_TYPE.FIND_ANY_COLOR, 2, SET_COLOR.SET_COLOR_RED);
        // Colours count apart for FIND_ANY_COLOR: red 2 and green 1 give 2, not 3.
        q.TriggerQuest(QUEST_TYPE.FIND_ANY_COLOR, 1, SET_COLOR.SET_COLOR_GREEN);
        q.TriggerQuest(QUEST_TYPE.WIN_MATCHES_IN_ROW, 1);
        q.TriggerQuest(QUEST_TYPE.WIN_MATCHES_IN_ROW, 1);
        // A 0 is a loss and restarts the row, so 1, 1, 0, 1 leaves 1.
        q.TriggerQuest(QUEST_TYPE.WIN_MATCHES_IN_ROW, 0);
        q.TriggerQuest(QUEST_TYPE.WIN_MATCHES_IN_ROW, 1);
        q.TriggerQuest(QUEST_TYPE.CRAFT_MINION, 3);
        // Slot 4 reaches 3 of its 2 on the first craft and is finished, so the second craft counts
        // only for slot 5, giving 6 of 9.
        q.TriggerQuest(QUEST_TYPE.CRAFT_MINION, 3);
        Assert.Equal(new uint[] { 0, 2, 1, 3, 6 }, Amounts(q));
        Assert.True(q.GetQuestBySlotId(4).QuestFinished);

        for (SET_COLOR c = SET_COLOR.SET_COLOR_GREEN; c < SET_COLOR.SET_COLOR_RAINBOW; c++)
            q.TriggerQuest(QUEST_TYPE.FIND_EVERY_COLOR, 3, c);
        // Green now totals 3, the target of slot 2.
        q.TriggerQuest(QUEST_TYPE.FIND_ANY_COLOR, 2, SET_COLOR.SET_COLOR_GREEN);
        Assert.Equal(new uint[] { 2, 3, 1, 3, 6 }, Amounts(q));

        // The progress is kept across a new login.
        QuestManager.Instance.Init();
        Assert.Equal(new uint[] { 2, 3, 1, 3, 6 }, Amounts(q));
        // Only five slots were written, so slot 6 has no quest.
        Assert.Null(q.GetQuestBySlotId(6));
    }

    static uint[] Amounts(QuestManager q)
    {
        var amounts = new List<uint>();
        for (uint slot = 1; slot <= 5; slot++)
            amounts.Add(q.GetQuestBySlotId(slot).CurrentAmount);
        return amounts.ToArray();
    }

    [Fact]
    public void PendingXpReachingTheLevelDisablesTheMenuAndALevelUpAnswerIsShownOneLevelAtATime()
    {
        var db = new RPC_LS_ClientDatabaseInit();
        // 90 of 100 XP: the first 5 XP stays below the level, and the second 5 reaches it.
        db.playerData.mXP = new RPC_DATA_XP { mCurrentLevel = 1, mCurrentXP = 90, mNeededXpToLevelUp = 100 };
        RPC_LS_ClientDatabaseInit.instance = db;
        // The profile connection sits on an inactive object: its send coroutine does not start, no server is needed.
        var ps = new GameObject("ps");
        ps.SetActive(false);
        LIVE_TCP_Connection_PS.instance = ps.AddComponent<LIVE_TCP_Connection_PS>();
        var xpManager = new GameObject("XpManager").AddComponent<XpManager>();
        int disabled = 0;
        var shown = new List<string>();
        OnLevelUpDisable onDisable = () => disabled++;
        OnLevelUp onLevelUp = (data, rewards) => shown.Add(data.mCurrentLevel + ": " + data.mCurrentXP + "/" + data.mNeededXpToLevelUp + " " + rewards.Count);
        XpManager.OnLevelUpDisableEvent += onDisable;
        XpManager.OnLevelUpEvent += onLevelUp;

        // With pending XP cleared, SendXp answers false until AddXp adds some.
        XpManager.ResetPrefs();
        Assert.False(XpManager.SendXp());
        XpManager.AddXp(5, XP_CLIENT_SRC.EXPLORATION);
        Assert.True(XpManager.SendXp());
        Assert.Equal(0, disabled);
        XpManager.AddXp(5, XP_CLIENT_SRC.CRAFTING);
        Assert.True(XpManager.SendXp());
        Assert.Equal(1, disabled);
        // The two additions sum to the 10 shown.
        Assert.Equal(10u, XpManager.xpValueToDisplay);

        // RPC_PS_XP_LevelUp: u8 n × {u8 level | u32 XP | u32 needed | u8 n × RewardItem}.
        var b = new RPC_Builder();
        new RPC_PS_XP_LevelUp().AddTo(b);
        b.Write_UINT1(2);
        b.Write_UINT1(2); b.Write_UINT4(0); b.Write_UINT4(150); b.Write_UINT1(2);
        new RewardItem(REWARD_TYPE.REWARD_TYPE_CURRENCY, 1, 0, 100).AddTo(b);
        new RewardItem(REWARD_TYPE.REWARD_TYPE_CURRENCY, 2, 0, 5).AddTo(b);
        b.Write_UINT1(3); b.Write_UINT4(20); b.Write_UINT4(250); b.Write_UINT1(0);
        // Writes the size into the header only after the whole body is written.
        b.FillSizePlaceholder();
        NetworkResponseManager.HandleRPCResponse(new RPC_PS_XP_LevelUp(b.GetStream()));
        // The answer shows only its first level at once; the second waits in the queue.
        Assert.Equal(new[] { "2: 0/150 2" }, shown);
        XpManager.CheckForLevelUp();
        // The first check shows level 3; the second finds the queue empty and adds nothing.
        XpManager.CheckForLevelUp();
        Assert.Equal(new[] { "2: 0/150 2", "3: 20/250 0" }, shown);

        // The events and the instance are static, so they are undone for later tests.
        XpManager.OnLevelUpDisableEvent -= onDisable;
        XpManager.OnLevelUpEvent -= onLevelUp;
        XpManager.ResetPrefs();
        Object.Destroy(xpManager.gameObject);
        LIVE_TCP_Connection_PS.instance = null;
    }
}
