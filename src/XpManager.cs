/*
 * Tracks experience points earned on the client and turns game events into XP amounts. Per-source
 * base values and per-tier multipliers live in static dictionaries that are seeded in Init from
 * inspector lists and replaced by the server's tables when the client database init RPC arrives.
 * Earned XP builds up in four ObscuredPrefs counters (shop, crafting, fighting, exploration).
 * SendXp reports the current XP and the crafting, fighting and exploration counters to the server,
 * and ResetPrefs zeroes all four counters. Level-up RPCs fill a queue that CheckForLevelUp
 * releases one entry per call through OnLevelUpEvent. It also picks a badge sprite for a player
 * level.
 */
using System.Collections.Generic;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class XpManager : SingletonMonobehaviour<XpManager>
{
    #region private serializable classes

    [System.Serializable]
    private struct ExpData
    {
        public EXP_SOURCES Source;
        public ushort Value;
    }

    [System.Serializable]
    private struct TierMultiplierData
    {
        public uint Tier;
        public uint Multiplier;
    }

    [System.Serializable]
    private struct LevelBadge
    {
        public uint Level;
        public Sprite Sprite;
        public Sprite SmallSprite;
    }

    #endregion

    [Header("Default Values")]
    [SerializeField]
    private List<ExpData> XpValues = new List<ExpData>();
    [SerializeField]
    private List<TierMultiplierData> TierMultiplier = new List<TierMultiplierData>();
    [SerializeField]
    private List<LevelBadge> LevelBadges = new List<LevelBadge>();

    /// <summary>
    /// These two events start with an empty handler, so they can be raised with no subscribers.
    /// OnLevelUpDisableEvent has none, which is why SendXp checks it for null.
    /// </summary>
    public static event OnXpUpdate OnXpUpdateEvent = delegate { };
    public static event OnLevelUp OnLevelUpEvent = delegate { };
    public static event OnLevelUpDisable OnLevelUpDisableEvent;

    public bool IsCrafting { get; set; }

    protected override void Init()
    {
        IsCrafting = false;

        // Clearing first lets Init run again without Dictionary.Add failing on keys it already
        // holds. A Source or Tier listed twice in the inspector still throws.
        _values.Clear();
        _tierMultiplier.Clear();

        NetworkResponseManager.GetRPCEvent<RPC_PS_XP_Current>(FL_RPCTYPE.FL_RPCTYPE_PS_XP_CURRENT).GenericRPCEvent += OnXpCurrent;
        NetworkResponseManager.GetRPCEvent<RPC_PS_XP_LevelUp>(FL_RPCTYPE.FL_RPCTYPE_PS_XP_LEVELUP).GenericRPCEvent += OnLevelUp;

        NetworkResponseManager.GetRPCEvent<RPC_Event_FirstTimeMonster>(FL_RPCTYPE.FL_RPCTYPE_EVENT_FIRSTTIMEMONSTER).GenericRPCEvent += OnFirstTimeMonster;
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += OnDatabaseInit;

        Debug.Log("XpManager : Init with development data");

        foreach (ExpData data in XpValues)
        {
            _values.Add(data.Source, data.Value);
        }

        foreach (TierMultiplierData data in TierMultiplier)
        {
            _tierMultiplier.Add(data.Tier, data.Multiplier);
        }
    }

    private void OnDatabaseInit(RPC_LS_ClientDatabaseInit init)
    {
        _values.Clear();
        // From here on, lookups use the server's dictionaries in place of the inspector defaults.
        _values = init.mXpCore.mXpSources;

        _tierMultiplier.Clear();
        _tierMultiplier = init.mXpCore.mTierModifier;
    }

    #region public api calls

    public static void AddXpFromShop(uint value)
    {
        var earnedShopXp = ObscuredPrefs.GetUInt("shopEarnedXp");
        earnedShopXp += value;
        ObscuredPrefs.SetUInt("shopEarnedXp", earnedShopXp);
    } 
    
    public static void AddXp(EXP_SOURCES source, XP_CLIENT_SRC trackingSrc, uint multiplier = 1, bool useOldMultiplier = false)
    {
        // The amount added is ceil(base × multiplier × creature-level multiplier), and
        // useOldMultiplier lowers the last factor by 0.01. For example, base 5, multiplier 3 and
        // creature multiplier 1.1 give ceil(16.5) = 17.
        var multiplyerTotalCreatureLevel = RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel();
        multiplyerTotalCreatureLevel = useOldMultiplier ? RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel() - 0.01f : multiplyerTotalCreatureLevel;

        uint valueSum = 0;
        switch (trackingSrc)
        {
            case XP_CLIENT_SRC.CRAFTING:
                valueSum = ObscuredPrefs.GetUInt("earnedXpCrafting");
                valueSum += (uint)Mathf.CeilToInt(GetXpFromSource(source) * multiplier * multiplyerTotalCreatureLevel);
                ObscuredPrefs.SetUInt("earnedXpCrafting", valueSum);
                break;
            case XP_CLIENT_SRC.FIGHTING:
                valueSum = ObscuredPrefs.GetUInt("earnedXpFighting");
                valueSum += (uint)Mathf.CeilToInt(GetXpFromSource(source) * multiplier * multiplyerTotalCreatureLevel);
                ObscuredPrefs.SetUInt("earnedXpFighting", valueSum);
                break;
            case XP_CLIENT_SRC.EXPLORATION:
                valueSum = ObscuredPrefs.GetUInt("earnedXpExploration");
                valueSum += (uint)Mathf.CeilToInt(GetXpFromSource(source) * multiplier * multiplyerTotalCreatureLevel);
                ObscuredPrefs.SetUInt("earnedXpExploration", valueSum);
                break;
            default:
                // Unhandled sources still earn XP, booked under exploration, and an error is
                // logged.
                valueSum = ObscuredPrefs.GetUInt("earnedXpExploration");
                valueSum += (uint)Mathf.CeilToInt(GetXpFromSource(source) * multiplier * multiplyerTotalCreatureLevel);
                ObscuredPrefs.SetUInt("earnedXpExploration", valueSum);
                Debug.LogError(trackingSrc + " not handled yet!!!");
                break;
        }
    }

	/// <summary>
	/// Adds the value unscaled to the counter for the tracking source. Unhandled sources fall back
	/// to exploration, as in the overload above.
	/// </summary>
	public static void AddXp(ushort value, XP_CLIENT_SRC trackingSrc)
	{
        uint valueSum = 0;
        switch (trackingSrc)
        {
            case XP_CLIENT_SRC.CRAFTING:
                valueSum = ObscuredPrefs.GetUInt("earnedXpCrafting");
                valueSum += value;
                ObscuredPrefs.SetUInt("earnedXpCrafting", valueSum);
                break;
            case XP_CLIENT_SRC.FIGHTING:
                valueSum = ObscuredPrefs.GetUInt("earnedXpFighting");
                valueSum += value;
                ObscuredPrefs.SetUInt("earnedXpFighting", valueSum);
                break;
            case XP_CLIENT_SRC.EXPLORATION:
                valueSum = ObscuredPrefs.GetUInt("earnedXpExploration");
                valueSum += value;
                ObscuredPrefs.SetUInt("earnedXpExploration", valueSum);
                break;
            default:
                valueSum = ObscuredPrefs.GetUInt("earnedXpExploration");
                valueSum += value;
                ObscuredPrefs.SetUInt("earnedXpExploration", valueSum);
                Debug.LogError(trackingSrc + " not handled yet!!!");
                break;
        }
    }

    /// <summary>
    /// Returns the XP of this source, or 1 if the source is unknown.
    /// </summary>
    public static ushort GetXpFromSource(EXP_SOURCES source, bool isTutorial = false)
    {
        if(!_values.ContainsKey(source))
        {
            // The stack trace in the error shows which caller asked for the missing source.
            var stackTrace = new System.Diagnostics.StackTrace();
            Debug.LogError("XpManager - Error:\nGetXpFromSource(" + source + ") not present in _values\n\n" + stackTrace);
            return 1;
        }

        return _values[source];
    }

    public static ushort GetXpFromFirstTimeMinion(uint tier)
    {
        // The base value times the tier multiplier is cast to ushort before scaling. For example,
        // base 20 and tier multiplier 3 give 60, and a creature multiplier of 1.1 then gives 66.
        var xpBeforeMultiTotalCreatureLevel = (ushort)(GetXpFromSource(EXP_SOURCES.CRAFTING_FIRST_MINION)*GetMultiplierByTier(tier));
        var multiplyerTotalCreatureLevel = RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel();
        return (ushort)Mathf.CeilToInt((xpBeforeMultiTotalCreatureLevel*multiplyerTotalCreatureLevel));
    }

    /// <summary>
    /// Calulates the Xp based on a Combat Result
    /// </summary>
    /// <param name="combatResult"> Result of the fight.</param>
    public static ushort GetXpFromCombatResult(MATCH_RESULT combatResult)
    {
        ushort _value = 0;
        var multiplyerTotalCreatureLevel = RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel();
        // Any result not listed here leaves the value at 0, so it earns no XP.
        switch (combatResult)
        {
            case MATCH_RESULT.WIN: _value = GetXpFromSource(EXP_SOURCES.COMBAT_WIN); break;
            case MATCH_RESULT.LOSE: _value = GetXpFromSource(EXP_SOURCES.COMBAT_LOSE); break;
            case MATCH_RESULT.DRAW: _value = GetXpFromSource(EXP_SOURCES.COMBAT_DRAW); break;
            case MATCH_RESULT.SURRENDER: _value = GetXpFromSource(EXP_SOURCES.COMBAT_SURRENDER); break;
        }

        return (ushort)Mathf.CeilToInt(_value * multiplyerTotalCreatureLevel);
    }

    public static ushort GetXpFromCreature(CreatureFusionData fusionData , uint level, bool isFusion, bool useOldMultiplier)
    {
        ushort _value = 0;
        var multiplyerTotalCreatureLevel = RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel();
        multiplyerTotalCreatureLevel = useOldMultiplier ? RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel() - 0.01f : multiplyerTotalCreatureLevel;

        // The tier is the Value part of the creature's color-and-tier pair, and it picks the tier
        // multiplier.
        var tier = (uint) RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(fusionData.creature.id).Value;

        // The value is base × level × tier multiplier, chosen as fusion or craft, then scaled by
        // the creature-level multiplier. For example, monster craft base 10, level 3 and
        // multiplier 2 give 60, and 1.05 then gives 63. Unlisted creature types give 0.
        switch (fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION: _value = (ushort)(GetXpFromSource(isFusion ? EXP_SOURCES.CREATURE_MINION_FUSION : EXP_SOURCES.CREATURE_MINION_CRAFT) * level * GetMultiplierByTier(tier)); break;
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER: _value = (ushort)(GetXpFromSource(isFusion ? EXP_SOURCES.CREATURE_MONSTER_FUSION : EXP_SOURCES.CREATURE_MONSTER_CRAFT) * level * GetMultiplierByTier(tier)); break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION: _value = (ushort)(GetXpFromSource(isFusion ? EXP_SOURCES.CREATURE_CHAMPION_FUSION : EXP_SOURCES.CREATURE_CHAMPION_CRAFT) * level * GetMultiplierByTier(tier)); break;
        }

        return (ushort)Mathf.CeilToInt(_value * multiplyerTotalCreatureLevel);
    }

    public static ushort GetXpFromMinigame(EXP_SOURCES source, uint combos = 1)
    {
        // The product is cast to ushort before it is scaled and rounded up.
        ushort _value = (ushort)(GetXpFromSource(source) * combos);
        var multiplyerTotalCreatureLevel = RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel();

        return (ushort)Mathf.CeilToInt(_value * multiplyerTotalCreatureLevel);
    }

    public static uint GetMultiplierByTier(uint tier)
    {
        if(!_tierMultiplier.ContainsKey(tier))
        {
            var stackTrace = new System.Diagnostics.StackTrace();
            Debug.LogError("XpManager - Error:\rGetMultiplierByTier(" + tier + ") not present in _tierMultiplier\n\n" + stackTrace);

            // default multiplyer of one to prevent a total error
            return 1;
        }

        return _tierMultiplier[tier];
    }

    public static bool SendXp()
    {
        // Nothing is sent when all four counters are zero, and the return value tells the caller
        // whether the RPC went out.
        bool possible = SendingXpPossible;

        if(possible)
        {
            RPC_Data_PlayerData localPlayerData = RPC_LS_ClientDatabaseInit.instance.playerData;

            // This runs before the RPC is sent, so listeners learn about a level-up the send is
            // expected to cause.
            if(IsLevelUp(localPlayerData.mXP) && OnLevelUpDisableEvent != null)
            {
                OnLevelUpDisableEvent();
            }


            RPC_PS_XP_Save rpc = new RPC_PS_XP_Save(localPlayerData.mXP.mCurrentXP);
            rpc.Add(XP_CLIENT_SRC.CRAFTING, ObscuredPrefs.GetUInt("earnedXpCrafting"));
            rpc.Add(XP_CLIENT_SRC.FIGHTING, ObscuredPrefs.GetUInt("earnedXpFighting"));
            rpc.Add(XP_CLIENT_SRC.EXPLORATION, ObscuredPrefs.GetUInt("earnedXpExploration"));

            LIVE_TCP_Connection_PS.instance.SendToPS(rpc, false);
        }

        return possible;
    }

    private static bool IsLevelUp(RPC_DATA_XP data)
    {
        // The shop counter is not included. For example, current XP 90 plus 15 earned against 100
        // needed gives true.
        uint xp = ObscuredPrefs.GetUInt("earnedXpCrafting") + ObscuredPrefs.GetUInt("earnedXpFighting") + ObscuredPrefs.GetUInt("earnedXpExploration");
        xp += data.mCurrentXP;

        return xp >= data.mNeededXpToLevelUp; 
    }

    private static bool SendingXpPossible => ObscuredPrefs.GetUInt("shopEarnedXp") > 0 || 
        ObscuredPrefs.GetUInt("earnedXpCrafting") > 0 || 
        ObscuredPrefs.GetUInt("earnedXpFighting") > 0 || 
        ObscuredPrefs.GetUInt("earnedXpExploration") != 0;

    public static uint xpValueToDisplay
    {
        get
        {
            return ObscuredPrefs.GetUInt("shopEarnedXp") + ObscuredPrefs.GetUInt("earnedXpCrafting") + ObscuredPrefs.GetUInt("earnedXpFighting") + ObscuredPrefs.GetUInt("earnedXpExploration");
        }
    }

    private static void OnXpCurrent(RPC_PS_XP_Current rpc)
    {
        OnXpUpdateEvent(rpc.mXP);
    }

    private static void OnLevelUp(RPC_PS_XP_LevelUp rpc)
    {
        // The queue is replaced by the server's list, not added to, and its first entry is raised
        // at once.
        _levelUps = rpc.mLevelUps;
        CheckForLevelUp();
    }

    public static void CheckForLevelUp()
    {
        // Raises and removes only the head, so callers call again to move on to the next level-up.
        // An empty queue does nothing.
        if(_levelUps.Count > 0)
        {
            XpManager.OnLevelUpEvent(_levelUps[0], _levelUps[0].mRewards);
            _levelUps.RemoveAt(0);
        }   
    }

    public static void ResetPrefs()
    {
        ObscuredPrefs.SetUInt("shopEarnedXp", 0);
        ObscuredPrefs.SetUInt("earnedXpCrafting", 0);
        ObscuredPrefs.SetUInt("earnedXpFighting", 0);
        ObscuredPrefs.SetUInt("earnedXpExploration", 0);
    }
    #endregion

    /// <summary>
    /// These three fields are static, so they are shared by all instances and read by the static
    /// API.
    /// </summary>
    private static Dictionary<EXP_SOURCES, ushort> _values = new Dictionary<EXP_SOURCES, ushort>();
    private static Dictionary<uint, uint> _tierMultiplier = new Dictionary<uint, uint>();
    private static List<RPC_DATA_XP_LevelUp> _levelUps = new List<RPC_DATA_XP_LevelUp>();


    private void OnFirstTimeMonster(RPC_Event_FirstTimeMonster rpc)
    {
        // First-time monster events that arrive while crafting are dropped, not queued for the
        // rewards page.
        if (!IsCrafting)
        {
            RewardsPage.FirstTimeMonsterData.Add(rpc);
        }
    }


    protected override void CleanUp()
    {
        // Removes exactly the four handlers that Init added.
        NetworkResponseManager.GetRPCEvent<RPC_PS_XP_Current>(FL_RPCTYPE.FL_RPCTYPE_PS_XP_CURRENT).GenericRPCEvent -= OnXpCurrent;
        NetworkResponseManager.GetRPCEvent<RPC_PS_XP_LevelUp>(FL_RPCTYPE.FL_RPCTYPE_PS_XP_LEVELUP).GenericRPCEvent -= OnLevelUp;

        NetworkResponseManager.GetRPCEvent<RPC_Event_FirstTimeMonster>(FL_RPCTYPE.FL_RPCTYPE_EVENT_FIRSTTIMEMONSTER).GenericRPCEvent -= OnFirstTimeMonster;
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnDatabaseInit;
    }

    public Sprite GetBadgeSpriteForLevel(int playerLevel, IMAGE_SIZE size = IMAGE_SIZE.BIG)
    {
        // This takes the last entry in list order whose Level is at or below the player's level.
        // If the list is sorted ascending, that is the highest threshold reached: with levels 1,
        // 10 and 20, level 15 picks the entry for 10.
        int indexOfItemWithCorrectBadgeSprite = LevelBadges.FindLastIndex((LevelBadge badge) => badge.Level <= playerLevel);

        if(indexOfItemWithCorrectBadgeSprite != -1)
        {
            // SMALL uses SmallSprite, and every other size uses Sprite.
            return size == IMAGE_SIZE.SMALL ? LevelBadges[indexOfItemWithCorrectBadgeSprite].SmallSprite : (size == IMAGE_SIZE.MEDIUM ? LevelBadges[indexOfItemWithCorrectBadgeSprite].Sprite : (size == IMAGE_SIZE.BIG ? LevelBadges[indexOfItemWithCorrectBadgeSprite].Sprite : LevelBadges[indexOfItemWithCorrectBadgeSprite].Sprite));
        }

        Debug.LogErrorFormat("No Badge Sprite found for Player Level {0}", playerLevel);
        return null;
    }
}
