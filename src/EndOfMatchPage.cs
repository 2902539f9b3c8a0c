/*
 * Shows the results of a finished duel and applies them to the local player data. The static
 * OnGettingEndOfMatch callback stores the incoming message in the shared _rpc field, unsubscribes
 * itself and switches the duel menu to its end-of-match state. Init then reads that stored
 * message, so the callback must run before the page initializes. From the message, SetRpcData
 * triggers quests, shows the result panel, and applies the reward, XP, Elo and currency changes.
 * The button handlers leave the page for matchmaking, deck selection or the shop.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class EndOfMatchPage : BaseMenuPage<EndOfMatchPage>, IPage
{

    #region Datas

    /// <summary>
    /// One panel per outcome; GetResultAsset picks which one to activate.
    /// </summary>
    [SerializeField]
    private Result _resultDefeatReference;
    [SerializeField]
    private Result _resultVictoryReference;
    [SerializeField]
    private Result _resultDrawReference;

    [SerializeField]
    private CurrencyViewController _currencyViewController;

    [SerializeField]
    private LootBadge _rewardHolder;

    [SerializeField]
    private XpBadge _xpBadge;

    [SerializeField]
    private EloBadge _eloBadge;

    #endregion

    #region Methods

    protected override void Init()
    {        
        // Shows the stored amounts of currencies 1 and 2 before any match reward is added.
        _currencyViewController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
        _currencyViewController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);


        AudioManager.PlayAudio(BGMFILES.MAINTHEME);
        SetRpcData();
    }

    /// <summary>
    /// set data from _rpc
    /// </summary>
    private void SetRpcData()
    {
        // Quests are triggered before the rest of the results are applied.
        TriggerQuest();

        Result currentResultItem = GetResultAsset();
        currentResultItem.gameObject.SetActive(true);
        currentResultItem.MatchResult = _rpc.result;

        // The badge shows every reward type, but only currency rewards are added to player data
        // below.
        _rewardHolder.Reward = _rpc.reward;
        _xpBadge.value = GetXpByResult();

        // Elo is added before the max-Elo check below.
        RPC_LS_ClientDatabaseInit.instance.playerData.AddElo(_rpc.mAdditionalElo);

        if (RPC_LS_ClientDatabaseInit.instance.playerData.mMaxElo >= 1050f)
        {
            // The saved key acts as a once-only flag, so the tracking event is sent the first time
            // the threshold is reached and not again.
            if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Prestige1050"))
            {
                Services.Tracking.TrackEvent("Prestige1050");
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Prestige1050", true);
            }
        }


        // Negative changes round toward zero and positive changes round up, for example -3.7
        // becomes -3 and 2.1 becomes 3.
        int fixedElo = _rpc.mAdditionalElo < 0 ? Mathf.FloorToInt(Mathf.Abs(_rpc.mAdditionalElo)) * -1 : Mathf.CeilToInt(_rpc.mAdditionalElo);

        _eloBadge.value = fixedElo;

        switch (_rpc.reward.type)
        {
            case REWARD_TYPE.REWARD_TYPE_CURRENCY:
                RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(_rpc.reward.subType).AddCount(_rpc.reward.count, false);
                _currencyViewController.SetCurrency(_rpc.reward.subType, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(_rpc.reward.subType).mCurrent);
                break;
        }
    }

    /// <summary>
    /// Loss and surrender share the defeat panel; any result not listed returns null.
    /// </summary>
    private Result GetResultAsset()
    {
        Result result = null;
        switch (_rpc.result)
        {
            case MATCH_RESULT.WIN:
                result = _resultVictoryReference;
                break;
            case MATCH_RESULT.DRAW:
                result = _resultDrawReference;
                break;
            case MATCH_RESULT.LOSE:
            case MATCH_RESULT.SURRENDER:
                result = _resultDefeatReference;
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// A win raises the win streak by 1 and a loss sends 0 for that quest; draws and surrenders
    /// trigger no quests.
    /// </summary>
    private void TriggerQuest()
    {
        switch (_rpc.result)
        {
            case MATCH_RESULT.WIN:
                QuestManager.Instance.TriggerQuest(WinQuestType, 1u);
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.WIN_MATCHES_IN_ROW, 1u);
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.PLAY_MATCH, 1u);
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.WIN_MATCH, 1u);
                break;
            case MATCH_RESULT.LOSE:
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.WIN_MATCHES_IN_ROW, 0u);
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.PLAY_MATCH, 1u);
                break;
            case MATCH_RESULT.DRAW:
                break;
            case MATCH_RESULT.SURRENDER:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds an enum member name from the battle deck's champion, for example a red set at tier 2
    /// gives WIN_MATCH_RED_T2. Enum.Parse throws if that name is not a QUEST_TYPE member, which
    /// includes a colour with no case here, since it leaves an empty colour part.
    /// </summary>
    private QUEST_TYPE WinQuestType
    {
        get
        {
            CraftingCreature creature = RPC_LS_ClientDatabaseInit.instance.getChampion(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckIdBattle"));
            var colorAndTierLevelSet = RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(creature.id);

            string colorString = string.Empty;
            switch ((SET_COLOR)colorAndTierLevelSet.Key)
            {
                case SET_COLOR.SET_COLOR_RED: colorString = "RED"; break;
                case SET_COLOR.SET_COLOR_GREEN: colorString = "GREEN"; break;
                case SET_COLOR.SET_COLOR_BLUE: colorString = "BLUE"; break;
                case SET_COLOR.SET_COLOR_YELLOW: colorString = "YELLOW"; break;
                case SET_COLOR.SET_COLOR_ORANGE: colorString = "ORANGE"; break;
                case SET_COLOR.SET_COLOR_PURPLE: colorString = "PURPLE"; break;
                default: break;
            }

            QUEST_TYPE winType = (QUEST_TYPE)Enum.Parse(typeof(QUEST_TYPE), "WIN_MATCH_" + colorString + "_T" + colorAndTierLevelSet.Value);
            return winType;
        }
    }

    /// <summary>
    /// Reads the XP amount to display and also awards XP for the result, so each call adds XP
    /// again.
    /// </summary>
    private ushort GetXpByResult()
    {
        ushort xp = XpManager.GetXpFromCombatResult(_rpc.result);
        switch (_rpc.result)
        {
            case MATCH_RESULT.WIN:
                XpManager.AddXp(EXP_SOURCES.COMBAT_WIN, XP_CLIENT_SRC.FIGHTING, 1u);
                break;
            case MATCH_RESULT.LOSE:
                XpManager.AddXp(EXP_SOURCES.COMBAT_LOSE, XP_CLIENT_SRC.FIGHTING, 1u);
                break;
            case MATCH_RESULT.DRAW:
                XpManager.AddXp(EXP_SOURCES.COMBAT_DRAW, XP_CLIENT_SRC.FIGHTING, 1u);
                break;
            case MATCH_RESULT.SURRENDER:
                XpManager.AddXp(EXP_SOURCES.COMBAT_SURRENDER, XP_CLIENT_SRC.FIGHTING, 1u);
                break;
            default:
                break;
        }

        return xp;
    }

    #endregion

    #region Events Callbacks

    private static RPC_DS_Action_EndOfMatch _rpc;
    /// <summary>
    /// Removes itself from the end-of-match event, so each subscription handles only one message.
    /// </summary>
    public static void OnGettingEndOfMatch(RPC_DS_Action_EndOfMatch rpc)
    {
        _rpc = rpc;

        DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent -= OnGettingEndOfMatch;
        MainMenuManager.EndGlowing(MAINMENUBUTTONGLOW.FIGHT);
        BaseManager<DUEL_MENU_STATE>.ChangeStateTo(DUEL_MENU_STATE.END_OF_MATCH);
    }


    #endregion

    #region Event CallBackForButton
    public void BackToMatchMaking()
    {
        // Both response handlers are subscribed before the connect request is sent.
        NetworkResponseManager.GetRPCEvent<RPC_MMS_Client_Connect_Response>(FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT_RESPONSE).GenericRPCEvent += MatchMakingPage.OnGettingPlayerMatchMakingInit;
        NetworkResponseManager.GetRPCEvent<RPC_MMS_ConnectionData_DS>(FL_RPCTYPE.FL_RPCTYPE_MMS_CONNECTIONDATA_DS).GenericRPCEvent += MatchMakingPage.ReceiveConnectionDataForDuel;
        // Requests matchmaking again with the same deck id that was used for the battle.
        RPC_MMS_Client_Connect rpcConnect = new RPC_MMS_Client_Connect(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, DECK_TYPE.FIGHTLINGS, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckIdBattle"));
        LIVE_TCP_Connection_MMS.instance.Send(rpcConnect);
    }

    public void BackToDeckSelection()
    {
        BaseManager<GAMEMENUSTATE>.ChangeStateTo(GAMEMENUSTATE.DUEL);
    }

    public void GoToShop()
    {
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.SHOP);
    }
    #endregion
}
