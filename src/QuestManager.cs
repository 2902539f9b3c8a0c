using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's quests by slot (slot ids start at 1). Progress is counted here and kept in
/// ObscuredPrefs under the keys QuestData uses ("slot_QUEST_id", the colour keys "..._EVERY_SOUL_colour"
/// and "..._ANY_SOUL_colour", and "slot_QUEST_TIMER_id" for the time the reward portal opens).
/// Player server conversation: a finished quest's timer is started with RPC_PS_Quest_Timer_Has_Started,
/// answered by RPC_PS_SendCollectingTime (the opening time as unix seconds); an opened portal is
/// collected with RPC_PS_Get_Reward_For_Quest, or the reward is bought with hard currency before
/// then with RPC_PS_Buy_QuestReward, both answered by RPC_PS_Quest_Reward; then the emptied slot asks for a new
/// quest with RPC_PC_Quest_GetNew, answered by RPC_PS_New_Quest.
/// </summary>
public class QuestManager
{
    private static QuestManager _instance;

    public static QuestManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QuestManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reads its progress from ObscuredPrefs, where TriggerQuest counts it.
    /// </summary>
    private class StoredQuestData : QuestData
    {
        public StoredQuestData(RPC_DATA_Questdata data)
            : base(data)
        {
            TimeStampToCollectReward = ObscuredPrefs.GetUInt(SlotId + "_QUEST_TIMER_" + ID);
        }

        public override uint CurrentAmount
        {
            get { return ObscuredPrefs.GetUInt(SlotId + "_QUEST_" + ID); }
        }
    }

    private Dictionary<uint, QuestData> _quests = new Dictionary<uint, QuestData>();

    public int AmountSlots { get; private set; }

    private QuestManager()
    {
        // Subscribed once for the one instance, so a second login does not double the handlers.
        NetworkResponseManager.GetRPCEvent<RPC_PS_SendInitialQuests>(FL_RPCTYPE.FL_RPCTYPE_PS_SENDINITIALQUESTS).GenericRPCEvent += OnInitialQuests;
        NetworkResponseManager.GetRPCEvent<RPC_PS_New_Quest>(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETNEW_RESPONSE).GenericRPCEvent += OnNewQuest;
        NetworkResponseManager.GetRPCEvent<RPC_PS_SendCollectingTime>(FL_RPCTYPE.FL_RPCTYPE_PS_Quest_SEND_COLLECTINGTIME).GenericRPCEvent += OnCollectingTime;
        NetworkResponseManager.GetRPCEvent<RPC_PS_Quest_Reward>(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETREWARD_RESPONSE).GenericRPCEvent += OnQuestReward;
    }

    /// <summary>
    /// Takes the quests from the login reply; RPC_LS_ClientDatabaseInit.instance must be set.
    /// </summary>
    public void Init()
    {
        SetQuests(RPC_LS_ClientDatabaseInit.instance.playerData.mQuests);
    }

    /// <summary>
    /// Null for an empty slot.
    /// </summary>
    public QuestData GetQuestBySlotId(uint slotId)
    {
        QuestData quest;
        _quests.TryGetValue(slotId, out quest);
        return quest;
    }

    /// <summary>
    /// Adds amount to every quest of this type that is not finished yet and whose timer has not
    /// started. WIN_MATCHES_IN_ROW with 0 (a lost match) starts the row again. The colour quests
    /// count each colour apart: FIND_EVERY_COLOR has the count of the colour found least,
    /// FIND_ANY_COLOR that of the colour found most.
    /// </summary>
    public void TriggerQuest(QUEST_TYPE type, uint amount, SET_COLOR color = SET_COLOR.SET_COLOR_INVALIDE)
    {
        foreach (QuestData quest in _quests.Values)
        {
            if (quest.Type != type || quest.QuestFinished || quest.TimeStampToCollectReward != 0)
            {
                continue;
            }

            string key = quest.SlotId + "_QUEST_" + quest.ID;
            uint current = ObscuredPrefs.GetUInt(key) + amount;
            if (type == QUEST_TYPE.WIN_MATCHES_IN_ROW && amount == 0)
            {
                current = 0;
            }
            else if (type == QUEST_TYPE.FIND_EVERY_COLOR || type == QUEST_TYPE.FIND_ANY_COLOR)
            {
                current = AddColorAmount(key + "_" + (type == QUEST_TYPE.FIND_EVERY_COLOR ? "EVERY_SOUL_" : "ANY_SOUL_"), color, amount, type == QUEST_TYPE.FIND_EVERY_COLOR);
            }
            ObscuredPrefs.SetUInt(key, current);
        }
    }

    private static uint AddColorAmount(string colorKey, SET_COLOR color, uint amount, bool lowest)
    {
        ObscuredPrefs.SetUInt(colorKey + color, ObscuredPrefs.GetUInt(colorKey + color) + amount);

        uint result = lowest ? uint.MaxValue : 0;
        for (int i = (int)SET_COLOR.SET_COLOR_RED; i < (int)SET_COLOR.SET_COLOR_RAINBOW; i++)
        {
            uint colorAmount = ObscuredPrefs.GetUInt(colorKey + (SET_COLOR)i);
            result = lowest ? Math.Min(result, colorAmount) : Math.Max(result, colorAmount);
        }
        return result;
    }

    public void StartTimer(uint slotId)
    {
        LIVE_TCP_Connection_PS.instance.SendToPS(new RPC_PS_Quest_Timer_Has_Started(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, (ushort)slotId), true);
    }

    public void CollectReward(uint slotId)
    {
        LIVE_TCP_Connection_PS.instance.SendToPS(new RPC_PS_Get_Reward_For_Quest(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, (ushort)slotId), true);
    }

    /// <summary>
    /// Pays as the shop does: the price is taken from the player's hard currency at once, or the
    /// shop's notice shows when there is too little.
    /// </summary>
    public void BuyReward(uint slotId, uint price)
    {
        RPC_DATA_Currency hardCurrency = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)CURRENCY_LIST.CL_HARDCURRENCY);
        if (hardCurrency.mCurrent < price)
        {
            InfoManager.ShowInfo(Localization.Get("SHOP_OFFERS_INFO_NOT_ENOUGH_CURRENCY_" + (int)CURRENCY_LIST.CL_HARDCURRENCY), Localization.Get("SHOP_OFFERS_NOT_ENOUGH_CURRENCY_HEADER"), null);
            return;
        }
        hardCurrency.AddCount(-(int)price, false);
        LIVE_TCP_Connection_PS.instance.SendToPS(new RPC_PS_Buy_QuestReward(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, (ushort)slotId, price, (ushort)CURRENCY_LIST.CL_HARDCURRENCY), true);
    }

    private void SetQuests(RPC_DATA_Questdata_Collection collection)
    {
        AmountSlots = collection.mAmountSlots;
        _quests.Clear();
        foreach (RPC_DATA_Questdata data in collection.mQuestData)
        {
            _quests[data.mSlotID] = new StoredQuestData(data);
        }
    }

    private void OnInitialQuests(RPC_PS_SendInitialQuests rpc)
    {
        RPC_LS_ClientDatabaseInit.instance.playerData.mQuests = rpc.newQuests;
        SetQuests(rpc.newQuests);
    }

    private void OnNewQuest(RPC_PS_New_Quest rpc)
    {
        _quests[rpc.newQuest.mSlotID] = new StoredQuestData(rpc.newQuest);
    }

    private void OnCollectingTime(RPC_PS_SendCollectingTime rpc)
    {
        QuestData quest = _quests[rpc.mSlotId];
        quest.TimeStampToCollectReward = (uint)rpc.mTime;
        ObscuredPrefs.SetUInt(quest.SlotId + "_QUEST_TIMER_" + quest.ID, quest.TimeStampToCollectReward);
    }

    /// <summary>
    /// The rewards go to the account, the collected quest's stored progress is removed and the slot
    /// asks for its next quest.
    /// </summary>
    private void OnQuestReward(RPC_PS_Quest_Reward rpc)
    {
        RPC_LS_ClientDatabaseInit.instance.AddRewardsToAccount(rpc.rewards);

        _quests[rpc.mSlotID].CleanPrefs();
        _quests.Remove(rpc.mSlotID);
        LIVE_TCP_Connection_PS.instance.SendToPS(new RPC_PC_Quest_GetNew(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, rpc.mSlotID), true);
    }
}
