/*
 * Computes level-up ("fusion") data for creatures, sends fusion requests to a server and applies
 * the outcome locally. GetCreatureFusionData builds a CreatureFusionData from tier configuration
 * and caches it by creature and level. Each call returns a new object whose duplicate count and
 * status are filled in fresh. Fuse remembers the chosen data in mCreatureToFuse and sends an RPC.
 * handleRPC, subscribed in Init, gets the reply and either raises eventFuseFail or runs
 * FuseSuccess, which applies the level, duplicate, currency and XP changes and raises
 * eventFuseSuccess. Init must come first, because most calls read through the data source it
 * stores.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FusionMaster
{
	public delegate void FuseSuccessDelegate(CreatureFusionData newFusionData);
	public delegate void FuseFailDelegate(CREATURE_FUSION_STATUS status);
	/// <summary>
	/// Both events start with an empty handler, so raising them works even with no subscribers.
	/// </summary>
	public static event FuseSuccessDelegate eventFuseSuccess = delegate(CreatureFusionData newFusionData) { };
	public static event FuseFailDelegate  eventFuseFail    = delegate(CREATURE_FUSION_STATUS status) { };

	/// <summary>
	/// Set to true by a Fuse call that sends a request; set back to false when a fail or success
	/// reply is handled.
	/// </summary>
	public static bool FusionInProgress {get; private set;}
	
	private static bool mDebug = false;

	/// <summary>
	/// Outer key is the creature id and inner key is the level. Stored entries keep
	/// DuplicatesAvailable 0 and status INVALIDE; the live values are set only on the objects
	/// handed out.
	/// </summary>
	private static Dictionary<int, Dictionary<int, CreatureFusionData>> mDatabase = new Dictionary<int, Dictionary<int, CreatureFusionData>>();
	/// <summary>
	/// Only one pending fusion is tracked; a second Fuse before the reply replaces it, and
	/// FuseSuccess checks the reply against it.
	/// </summary>
	private static CreatureFusionData mCreatureToFuse;
	/** Reference to RPC_LS_ClientDatabaseInit */
	private static RPC_LS_ClientDatabaseInit mDataSrc = null;
	

	public static void Init(RPC_LS_ClientDatabaseInit dataSrc)
	{
		mDataSrc = dataSrc;
		
		FusionInProgress = false;
		
		// Cleanup removes this handler and DEV_OnFuseSuccess again, so the two calls pair up.
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += handleRPC;
		FusionMaster.eventFuseSuccess += DEV_OnFuseSuccess;
	}
	
	public static void Cleanup()
	{
		FusionMaster.eventFuseSuccess -= DEV_OnFuseSuccess;
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= handleRPC;
	}
	
	public static void handleRPC(RPC_Received_State rpc)
	{
		// Received-state notices for other RPC types are ignored here.
		if (rpc.received_rpc != FL_RPCTYPE.FL_RPCTYPE_CS_FUSION)
			return;
		
		// The connection is closed for both failure and success replies.
		LIVE_TCP_Connection_CS.instance.CloseConnection();
		
		// Any receive state other than executed success is reported as INVALIDE, whatever the
		// cause.
		if( rpc.receive_state != RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS )
		{
			FusionInProgress = false;
			eventFuseFail(CREATURE_FUSION_STATUS.INVALIDE);
			return;
		}
		
		Debug.LogWarning("FusionMaster RPC_Received_State " +rpc.getDataForDebugging());
		
		// The reply's additional_value carries the id of the creature that was levelled up.
		FuseSuccess( (int) rpc.additional_value);
	}
	
	private static void FuseSuccess(int idCreatureToLevelUp)
	{
		// On a mismatch nothing is applied, no event is raised and FusionInProgress is left as it
		// was.
		if( mCreatureToFuse.creature.id != idCreatureToLevelUp)
		{
			Debug.LogError("FusionMaster.FuseSuccess: mCreatureToFuse.creature.id != idCreatureToLevelUp ("+
			               mCreatureToFuse.creature.id+"!="+idCreatureToLevelUp+" WTF !");
			return;
		}
		
		// A failed level increase is only logged; the count, currency and XP steps below still
		// run.
		if( !mDataSrc.Fusion_IncreaseLevel(mCreatureToFuse.creature.id, 1) )
			Debug.LogError("FusionMaster.FuseSuccess("+idCreatureToLevelUp+") cant IncreaseLevel");
		
		// Removes the number of duplicates this fusion used from the creature count in the
		// inventory.
		mDataSrc.ChangeCount(mCreatureToFuse.creature.id, -mCreatureToFuse.DuplicatesNeeded, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE );
		
		// Level -1 makes GetCreatureFusionData read the level again, now already raised, e.g. 3
		// becomes 4.
		CreatureFusionData newFusionData = GetCreatureFusionData(mCreatureToFuse.creature.id, -1);
		
		// GetCostSC gives the cost of going from a level to the next, so the charge for going 3 to
		// 4 is the CostSC of level 3, hence Level-1. This is the same currency that
		// GetCurrentFusionStatus compares CostSC against.
		int originalCostSC = GetCreatureFusionData(idCreatureToLevelUp, newFusionData.Level-1).CostSC;
		
		// Set SC
		RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).AddCount(-originalCostSC, false);
		
		// Set XP
		ushort xpFromCreation = XpManager.GetXpFromCreature(newFusionData, (uint)newFusionData.Level, true, true);
		XpManager.AddXp(xpFromCreation, XP_CLIENT_SRC.CRAFTING);
		
		// Cleared before the event fires, so success handlers already see no fusion in progress.
		FusionInProgress = false;
		eventFuseSuccess(newFusionData);
	}

	private static void DEV_OnFuseSuccess(CreatureFusionData newFusionData)
	{
		Debug.LogWarning("DEV_OnFuseSuccess(): "+newFusionData.getDataForDebugging());

	}

	/// <summary>
	/// A level of -1 means the player's current level. A creature the player has not collected
	/// counts as level 0.
	/// </summary>
	public static CreatureFusionData GetCreatureFusionData(int idCreature, int level = -1)
	{
		if( level == -1 )
		{
			if( !mDataSrc.hasCollectedCreature(idCreature))
			{ // player hasnt collected this creature yet, same as level = 0
				level = 0;
			}
			else
			{
				PlayerCollectedCreature pcc = mDataSrc.GetCollectedCreature(idCreature);
				level = pcc.currentLevel;
			}
		}
		
		// building database
		if( !mDatabase.ContainsKey(idCreature) )
		{
			mDatabase[idCreature] = new Dictionary<int, CreatureFusionData>();
		}
		
		// return existing database copy
		if( mDatabase[idCreature].ContainsKey(level) )
		{
			// Served from the cache, but DuplicatesAvailable and fusionStatus are computed again
			// on every call, because inventory and currency change between calls.
			CreatureFusionData x = new CreatureFusionData( mDatabase[idCreature][level] );
			x.DuplicatesAvailable = GetCurrentDuplicatsAvailable(x);
			// Passed by ref because GetCurrentFusionStatus, on a maxed creature, also sets
			// DuplicatesNeeded to 0 and clears the next-level boni.
			x.fusionStatus = GetCurrentFusionStatus(ref x);
			return x;
		}
		
		CraftingCreature creature = mDataSrc.getCreatureWithId(idCreature);
		int maxLevelOfCreature = GetMaxLevel(creature);
		
		// clamp level
		if( level > maxLevelOfCreature)
		{
			Debug.LogError("FusionMaster: cant fuse idcreature "+idCreature+" over level "+maxLevelOfCreature+" ! Set to "+ maxLevelOfCreature);
			// The clamp comes after the cache lookup. An entry is stored under the clamped level,
			// so a request for level 7 with max 5 misses the cache and logs again each time.
			level = maxLevelOfCreature;
		}
		
		// create new database copy
		CreatureFusionData cfd = new CreatureFusionData(creature, level);
		
		// set default values
		cfd.HP						= (int)GetHP(cfd, level);
		// GetHP returns 0 above the max level, so at max level HPNextLevel is 0. GetHP also writes
		// formula text into cfd.calculationFormula, so cfd must exist before these calls.
		cfd.HPNextLevel				= (int)GetHP(cfd, level+1);
		cfd.CostSC					= GetCostSC(creature, level);
		cfd.DuplicatesNeeded		= GetDuplicatesNeeded(creature, level);
		cfd.totalBoniForOtherCurrent 	= GetTotalBoniForOther(creature, level);
		cfd.totalBoniForOtherNextLevel	= GetTotalBoniForOther(creature, level+1);
		cfd.totalBoniPassiveCurrent	= CalculateTotalPassiveBoni(creature, level);
		cfd.totalBoniPassiveNextLevel 	= CalculateTotalPassiveBoni(creature, level+1); 
		cfd.DuplicatesAvailable		= 0;
		cfd.fusionStatus			= CREATURE_FUSION_STATUS.INVALIDE;
		
		mDatabase[idCreature][level] = cfd;
		
		CreatureFusionData result = new CreatureFusionData(cfd);
		result.DuplicatesAvailable = GetCurrentDuplicatsAvailable(result);
		result.fusionStatus = GetCurrentFusionStatus(ref result);
		return result;
	}
	
	/// <summary>
	/// Only FUSABLE data starts a request; any other status is passed straight to eventFuseFail.
	/// The status is the one computed when the data was fetched, so it can be out of date.
	/// </summary>
	public static void Fuse(CreatureFusionData cfd)
	{
		if( cfd.fusionStatus != CREATURE_FUSION_STATUS.FUSABLE)
		{
			Debug.Log("FusionMaster.Fuse: Cant fuse, because cfd is not FUSABLE !");
			FusionInProgress = false;
			eventFuseFail(cfd.fusionStatus);
			return;
		}
		
		FusionInProgress = true;
		mCreatureToFuse = cfd;
		
		// send request to fusion
		RPC_CS_Fusion rpc = new RPC_CS_Fusion(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, (uint)cfd.creature.id, cfd.DuplicatesAvailable, cfd.DuplicatesNeeded);
		// The result arrives asynchronously through handleRPC. FusionInProgress stays true until a
		// reply comes back.
		LIVE_TCP_Connection_CS.instance.SendToCS(rpc,false);
	}

	/// <summary>
	/// Formats every ability of the set and appends each result followed by a space. An unknown set
	/// id gives an empty list, so the result is an empty string. Data from GetCreatureFusionData
	/// never has status INVALIDE, because GetCurrentFusionStatus never returns it.
	/// </summary>
	public static string FormatLoca(CreatureFusionData cfd, int idAbilitySet, bool showLevelUpValues = true, bool useChampionBonus=false,
	                                CreatureFusionData champion_bonusGiver=null)
	{
		string result = string.Empty;
		
		if( cfd.fusionStatus == CREATURE_FUSION_STATUS.INVALIDE)
		{
			if( mDebug ) Debug.LogError("FusionMaster: Error @ FormatLoca - cfd.fusionStatus == INVALIDE");
			return result;
		}
		
		List<int> abilityIDs = Loca_GetAbilityIDs(idAbilitySet);

		for(int i=0; i<abilityIDs.Count; ++i)
		{
			// The localization key is "Ability" followed by the id, e.g. id 61 gives "Ability61".
			string localizedString = Localization.Get("Ability"+abilityIDs[i]);

			if( mDebug )
				Debug.LogError(localizedString+" || "+abilityIDs[i]);
			
			result += _FormatLoca(cfd, abilityIDs[i], localizedString, showLevelUpValues, useChampionBonus, champion_bonusGiver)+" ";
			
		}
		
		return result;
	}
	
	/// <summary>
	/// Same as FormatLoca, but for a single ability id instead of an ability set.
	/// </summary>
	public static string FormatAbilityLoca(CreatureFusionData cfd, int idAbility, bool showLevelUpValues = true, bool useChampionBonus=false,
	                                       CreatureFusionData champion_bonusGiver=null)
	{
		string result = string.Empty;
		
		if( cfd.fusionStatus == CREATURE_FUSION_STATUS.INVALIDE)
		{
			if( mDebug ) Debug.LogError("FusionMaster: Error @ FormatLoca - cfd.fusionStatus == INVALIDE");
			return result;
		}
		
		{
			string localizedString = Localization.Get("Ability"+idAbility);
			
			if( mDebug )
				Debug.LogError(localizedString+" || "+idAbility);
			
			result += _FormatLoca(cfd, idAbility, localizedString, showLevelUpValues, useChampionBonus, champion_bonusGiver)+" ";
			
		}
		
		return result;
	}
	
	private static string _FormatLoca(CreatureFusionData cfd, int idAbility, string orgLocaString, 
	                                  bool showLevelUpValues, bool useChampionBonus, CreatureFusionData champion_bonusGiver)
	{
		string result = orgLocaString;
		
		if( cfd.fusionStatus == CREATURE_FUSION_STATUS.INVALIDE)
		{
			if( mDebug ) Debug.LogError("FusionMaster: Error @ FormatLoca - cfd.fusionStatus == INVALIDE");
			return result;
		}
		
		if( mDebug )
			Debug.LogWarning( cfd.getDataForDebugging() );
		
		// A maxed creature never shows the "(+n)" level-up difference.
		if( cfd.fusionStatus == CREATURE_FUSION_STATUS.MAXED)
			showLevelUpValues = false;
		
		Loca_Data_Ability locaValues = Loca_GetLocaValuesForAbility(idAbility);

		if( mDebug )
			Debug.LogWarning("targetType="+locaValues.targetType + " abilityType="+locaValues.abilityType);
		
		// With no values to insert, the localized text is returned unchanged.
		if( locaValues.locaValues.Count == 0)
		{
			return orgLocaString;
		}
			
		
		// Counts '{' characters: "Heal {0} - {1}." splits into 3 pieces, so countPlaceholder is 2.
		// A mismatch only produces a warning in debug mode. Replacement still goes by index, so
		// placeholders without a value stay in the text and values without a placeholder are
		// dropped.
		int countPlaceholder = orgLocaString.Split(new char[]{'{'}).Length-1;
		
		if( locaValues.locaValues.Count != countPlaceholder)
		{
			string warning = "FusionMaster: Warning @ FormatLoca(.., "+idAbility+" , \""+orgLocaString+"\" )\n";
			warning += "valuesToReplace.Count != countPlaceholder -> "+locaValues.locaValues.Count+" != " +countPlaceholder+"\n";
			if( mDebug )
				Debug.LogWarning(warning);
		}
		
		
		for(int i=0; i<locaValues.locaValues.Count; ++i)
		{
			string valueToReplace = string.Empty;
			
			// Only CHAMPION targets get scaled values; all other targets insert the raw number.
			switch(locaValues.targetType)
			{
			case ABILITY_TARGET.SPAWNED_CREATURE:
				valueToReplace = locaValues.locaValues[i]+""; // no changes needed
				break;
				
			case ABILITY_TARGET.ENEMY_CREATURE:
			default:
				valueToReplace = locaValues.locaValues[i]+""; // no changes needed
				break;
				
			case ABILITY_TARGET.CHAMPION:
				switch((ABILITY_TYPE)locaValues.abilityType)
				{
				case ABILITY_TYPE.DMG_SINGLE:
				case ABILITY_TYPE.DMG_MULTI:
				case ABILITY_TYPE.DMG_BURN:
				case ABILITY_TYPE.DMG_FREEZE:
				case ABILITY_TYPE.DMG_STUN:
				case ABILITY_TYPE.DMG_SHOCK:
				case ABILITY_TYPE.DMG_ARMOR_BREAK:
				case ABILITY_TYPE.DMG_ATK_SPEED_DEBUFF:
				case ABILITY_TYPE.DMG_HUNGER:
				case ABILITY_TYPE.DMG_ID_BASED:
				case ABILITY_TYPE.DMG_INSTANT_KILL:
				case ABILITY_TYPE.HEAL:
				case ABILITY_TYPE.BUFF_ATK_SPEED:
				case ABILITY_TYPE.BUFF_DMG:
				{
					// Indices 0 and 1 are scaled as damage and index 2 is inserted raw. Any higher
					// index, and any ability type not listed, leaves valueToReplace empty, so its
					// placeholder is removed.
					switch(i)
					{
					case 0:
					case 1:
					int orgDamage = locaValues.locaValues[i];
					int orgCurrent = GetDAMAGE(orgDamage, cfd, cfd.Level, useChampionBonus, champion_bonusGiver);
					int orgNext =  GetDAMAGE(orgDamage, cfd, cfd.Level+1, useChampionBonus, champion_bonusGiver);
					// E.g. 120 at the current level and 132 at the next level give "120(+12)" when
					// level-up values are shown.
					int orgDifference = orgNext-orgCurrent;
					
					valueToReplace += orgCurrent;
					
					if( showLevelUpValues)
						valueToReplace += "(+"+orgDifference+")";

						break;
					case 2:
						// Burn Duration
						valueToReplace += locaValues.locaValues[i]; // no changes needed
						break;
					}
				}
				break;

				default:
					break;
				}
				break;
			}

			result = result.Replace("{"+i+"}", valueToReplace);
		}
		
		return result;
	}
	
	private static int GetCurrentDuplicatsAvailable(CreatureFusionData cfd)
	{
		int amount = mDataSrc.getResourceCountFromID(cfd.creature.id, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);
		// A count of -1 from the data source is treated as no duplicates.
		return (amount == -1 ? 0 : amount);		
	}
	
	/// <summary>
	/// The checks run in a fixed order: not collected, then maxed, then duplicates, then currency.
	/// So a max-level creature reports MAXED even if it has enough duplicates.
	/// </summary>
	private static CREATURE_FUSION_STATUS GetCurrentFusionStatus(ref CreatureFusionData cfd)
	{
		if( cfd.Level == 0 )
			return CREATURE_FUSION_STATUS.NOT_FUSABLE_OBTAIN;
		
		if( IsFusionMaxed(ref cfd))
		{
			return CREATURE_FUSION_STATUS.MAXED;
		}
		
		if( cfd.DuplicatesAvailable < cfd.DuplicatesNeeded)
			return CREATURE_FUSION_STATUS.NOT_FUSABLE_DUPLICATES;
		
		if( cfd.CostSC > mDataSrc.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent)
			return CREATURE_FUSION_STATUS.NOT_FUSABLE_SC;
	
		return CREATURE_FUSION_STATUS.FUSABLE;
	}
	
	private static bool IsFusionMaxed(ref CreatureFusionData cfd)
	{
		if( cfd.Level >= GetMaxLevel(cfd.creature))
		{ // we are at maximum level
			// This side effect changes the caller's object through ref and is what hides
			// next-level requirements at max level.
			cfd.DuplicatesNeeded = 0;
			cfd.totalBoniForOtherNextLevel = new Dictionary<CREATURE_BONUS, float>(); // reset
			return true;
		}
		
		return false;
	}
		
	/// <summary>
	/// HP = base * (1 + upgrade factor + own HP bonus)^(level-1). E.g. base 100, factor 0.1, bonus
	/// 0.05, level 3: 100 * 1.15² = 132.25, which callers cast to 132. Level 0 is computed as level
	/// 1, and levels above the max return 0.
	/// </summary>
	private static float GetHP(CreatureFusionData cfd, int level, bool useChampionBonus=false)
	{
		if( level == 0 )
			level = 1; 
		if( level > GetMaxLevel(cfd.creature))
			return 0f;
		
		int orgHP = cfd.creature.stats[CREATURE_STATE.HP];
		RPC_DATA_FusionCore fusionConfigData = GetFusionDataForCreature( cfd.creature );
		float upgradeFactorPerLvlHP = fusionConfigData.upgradesPerLevel.data[cfd.creature.creatureType][CREATURE_GLOBALUPGRADE_PER_LEVEL.HP];
		
		float ownBoniHP = 0f;
		if( cfd.creature.ownBonusPerLevel.ContainsKey(CREATURE_BONUS.OWN_HP))
		{
			ownBoniHP = cfd.creature.ownBonusPerLevel[CREATURE_BONUS.OWN_HP];
		}
		
		// Writes under the CURRENT key only when level equals cfd.Level. For an uncollected
		// creature (Level 0, level raised to 1) both calls write the NEXT key.
		if( cfd.Level == level)
		{
			cfd.calculationFormula["FORMULA_HP_CURRENT"] =" formula:"+cfd.creature.stats[CREATURE_STATE.HP] + " * (1 + "+upgradeFactorPerLvlHP+" + "+ownBoniHP+")^"+(level-1);
		}
		else
			cfd.calculationFormula["FORMULA_HP_NEXT"] =" formula:"+cfd.creature.stats[CREATURE_STATE.HP] + " * (1 + "+upgradeFactorPerLvlHP+" + "+ownBoniHP+")^"+(level-1);
		
		float result = 0f;
		
		// Multiplies by the CREATURE_HP passive value of the champion of the creature's set. That
		// champion's data comes from a nested GetCreatureFusionData call.
		if(useChampionBonus)
		{
			int setid = mDataSrc.laborData.GetSetBy(cfd.creature).setID;
			CraftingCreature champion_bonusGiver = mDataSrc.getChampion(setid);
			CreatureFusionData cfd_bonusGiver = GetCreatureFusionData(champion_bonusGiver.id);
			float modifier = cfd_bonusGiver.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP);
			result = orgHP
				* Mathf.Pow(1+upgradeFactorPerLvlHP+ownBoniHP, level-1) * modifier;
		}
		else
			result = orgHP
				* Mathf.Pow(1+upgradeFactorPerLvlHP+ownBoniHP, level-1);
		
		return result;
	}
	

	
	private static RPC_DATA_FusionCore GetFusionDataForCreature(CraftingCreature cc)
	{
		// The Value returned for the creature picks which tier of the fusion configuration
		// applies.
		int value = RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(cc.id).Value; 
		int tierLevel = value;
		return mDataSrc.fusionData.getDataForTier(tierLevel);
	}
	
	public static int GetMaxLevel(CraftingCreature cc)
	{
		return GetFusionDataForCreature(cc).maxCreatureLevel.maxLevel[cc.creatureType];
	}
	
	// get cost for next level
	private static int GetCostSC(CraftingCreature cc, int level)
	{
		// Costs are keyed by creature type and then level. Uncollected creatures and creatures at
		// or above max level cost 0.
		if( ( level == 0 ) || ( level >= GetMaxLevel(cc) ))
			return 0;
		return GetFusionDataForCreature(cc).globalCreatureLevel.costSC[ cc.creatureType ][level];
	}
	
	// get duplicates needed for next level
	private static int GetDuplicatesNeeded(CraftingCreature cc, int level)
	{
		// Gives 1 at level 0 and at max level; at max level IsFusionMaxed later sets the value to
		// 0 on the handed-out copies.
		if( ( level == 0 ) || ( level >= GetMaxLevel(cc) ) )
			return 1;
		// The duplicates table is keyed by level alone and does not depend on the creature type.
		return GetFusionDataForCreature(cc).globalCreatureLevel.duplicates[level];
	}
	
	/// <summary>
	/// Only OWN_ABILITY_DAMAGE creates an entry, equal to (1+v)^(level-1); e.g. v 0.1 at level 3
	/// gives 1.21. Level 0 and levels above max return an empty map.
	/// </summary>
	private static Dictionary<CREATURE_BONUS, float> GetTotalBoniForOther(CraftingCreature c, int level)
	{
		Dictionary<CREATURE_BONUS, float> boni = new Dictionary<CREATURE_BONUS, float>();
		
		if( level == 0 )
			return boni;
		
		if( level > GetMaxLevel(c))
			return boni;
		
		foreach(KeyValuePair<CREATURE_BONUS, float> kvp in c.ownBonusPerLevel)
		{
			CREATURE_BONUS type = kvp.Key;
			
			switch(type)
			{
			case CREATURE_BONUS.OWN_HP:
				break;
				
			case CREATURE_BONUS.OWN_ABILITY_DAMAGE:
				boni[CREATURE_BONUS.OWN_ABILITY_DAMAGE] = Mathf.Pow(1+kvp.Value, level-1);
				break;
			}
		}
		return boni;
	}
	
	/// <summary>
	/// Each bonus grows linearly as a + x*(level-1), with level 0 computed as level 1. E.g. a 1.2
	/// and x 0.05 at level 4 give 1.35. Levels above max return an empty map.
	/// </summary>
	private static Dictionary<CREATURE_PASSIVE_BONUS, float> CalculateTotalPassiveBoni(CraftingCreature c, int level)
	{
		Dictionary<CREATURE_PASSIVE_BONUS, float> boni = new Dictionary<CREATURE_PASSIVE_BONUS, float>();
		
		if( level == 0 )
			level=1;
		
		if( level > GetMaxLevel(c))
			return boni;
		
		foreach(KeyValuePair<CREATURE_PASSIVE_BONUS, KeyValuePair<float,float>> kvp in c.passiveBonus)
		{
			switch(kvp.Key)
			{
			case CREATURE_PASSIVE_BONUS.CREATURE_HP:
				{
					float a = kvp.Value.Key;
					float x = kvp.Value.Value;
					float y = 1f;
					if( level == 1)
					{
						y = a;
					}
					else
					{
						y = a + (x*(level-1));
					}
					
					boni[CREATURE_PASSIVE_BONUS.CREATURE_HP] = y;
				}
				break;
			case CREATURE_PASSIVE_BONUS.ABILITY_DMG:
				{
					float a = kvp.Value.Key;
					float x = kvp.Value.Value;
					float y = 1f;
					if( level == 1)
					{
						y = a;
					}
					else
					{
						y = a + (x*(level-1));
					}
					
					boni[CREATURE_PASSIVE_BONUS.ABILITY_DMG] = y;
				}
				break;
			}
		}
		
		return boni;
	}

	/// <summary>
	/// Adds up the champion-boosted HP of every creature made by a recipe in the champion's set and
	/// truncates only the total. A creature that is not a champion gives 0.
	/// </summary>
	public static int GetDeckHP(CreatureFusionData fussedChampion)
	{
		string allHP=string.Empty;
		float setHP = 0;
		
		if( fussedChampion.creature.creatureType != CREATURE_TYPE.CREATURE_TYPE_CHAMPION)
		{
			return 0;
		}
		
		CraftingSet set = mDataSrc.laborData.GetSetBy(fussedChampion.creature);
		
		foreach( Recipe r in set.receipts)
		{
			if( r.mResult.mIngredientType != CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
			{
				Debug.LogWarning("Warning: r.typeResult != CREATURE");
				continue;
			}
			
			int idCreature = r.mResult.mIdResult;
			CreatureFusionData cfd2 = GetCreatureFusionData(idCreature);
			// Uncollected creatures have Level 0, which GetHP computes as level 1, so they still
			// add HP.
			float hp = GetHP(cfd2, cfd2.Level, true);

			setHP += hp;
			allHP += cfd2.creature.id+") currentCreatureHP="+hp+"\n";
		}		
		
		allHP += "setHP="+setHP+"\n";
		
		if( mDebug ) Debug.LogError( allHP );
		
		return (int)setHP;
	}

	private static List<int> Loca_GetAbilityIDs(int abilitySetID)
	{
		if( !mDataSrc.locaData.abilitySets.ContainsKey(abilitySetID) )
		{
			Debug.LogError("Error @ FusionMaster: abilitySetID="+abilitySetID+" not present.");
			return new List<int>();
		}
		
		return mDataSrc.locaData.abilitySets[abilitySetID].abilityIds;
	}
	
	private static Loca_Data_Ability Loca_GetLocaValuesForAbility(int abilityID)
	{
		if( !mDataSrc.locaData.abilitys.ContainsKey(abilityID) )
		{
			return new Loca_Data_Ability();
		}
		
		return mDataSrc.locaData.abilitys[abilityID];
	}

	/// <summary>
	/// Damage = base * (1 + own bonus) * (1 + factor)^(level-1). The own bonus is applied once
	/// here, while GetHP adds it to the per-level growth. E.g. base 100, bonus 0.1, factor 0.05,
	/// level 3: 100 * 1.1 * 1.1025 = 121.275, returned as 121.
	/// </summary>
	private static int GetDAMAGE(int baseDamage, CreatureFusionData cfd, int level, bool useChampionBonus=false, CreatureFusionData champion_bonusGiver=null)
	{
		if( level == 0 )
			level = 1; 

		RPC_DATA_FusionCore fusionConfigData = GetFusionDataForCreature( cfd.creature );
		float upgradeFactorPerLvl = fusionConfigData.upgradesPerLevel.data[cfd.creature.creatureType][CREATURE_GLOBALUPGRADE_PER_LEVEL.DMG];
		
		float ownBonusDmg = 0f;
		if( cfd.creature.ownBonusPerLevel.ContainsKey(CREATURE_BONUS.OWN_ABILITY_DAMAGE))
		{
			ownBonusDmg = cfd.creature.ownBonusPerLevel[CREATURE_BONUS.OWN_ABILITY_DAMAGE];
		}

		float finalDMG = baseDamage
		               * (1f + ownBonusDmg)
		               * Mathf.Pow(1+upgradeFactorPerLvl, level-1);
		
		if(useChampionBonus)
		{
			// An explicit bonus giver takes priority; otherwise the champion of the creature's set
			// is looked up.
			CreatureFusionData cfd_bonusGiver = null;
			
			if( champion_bonusGiver != null )
			{ // explicit bonus giver given
				cfd_bonusGiver = champion_bonusGiver;
			}
			else
			{ // default bonus giver
				int setid = mDataSrc.laborData.GetSetBy(cfd.creature).setID;
				CraftingCreature champion_bonusGiver_ = mDataSrc.getChampion(setid);
				cfd_bonusGiver = GetCreatureFusionData(champion_bonusGiver_.id);
			}
			float modifier = cfd_bonusGiver.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG);
			finalDMG *= modifier; 
		}
		
		return (int)finalDMG;
	}
	
}
