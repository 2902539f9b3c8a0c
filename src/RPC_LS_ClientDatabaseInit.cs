/*
 * Holds the player's login-time database as sent by the server and keeps it current on the client
 * afterwards. The stream constructor reads the payload in a fixed order, then passes the finished
 * object to FusionMaster.Init. Owned amounts live in two dictionaries keyed by id, one for
 * resources and one for creatures, while definitions such as resources, creatures, recipes and
 * crafting sets sit in laborData and are searched linearly. Crafting, rewards and fusion all
 * change those dictionaries through ChangeCount or Fusion_IncreaseLevel, and a handled reward
 * raises the static eventNewReward. Lookup helpers map creatures to 1-based color and set
 * positions, which are used to build sprite bundle names.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Send player specific Databases with login
/// </summary>
[System.Serializable]
public class RPC_LS_ClientDatabaseInit : RPCDirection_to_Client
{
	/// <summary>
	/// Shared instance that isSetCraftable reads counts through; it is not assigned in this class,
	/// so it must be set before that method runs.
	/// </summary>
	public static RPC_LS_ClientDatabaseInit instance;

	public RPC_Data_PlayerData playerData = new RPC_Data_PlayerData ();
	public RPC_Data_StaticShopOffers staticShopOffers = new RPC_Data_StaticShopOffers();
	public RPC_DATA_FusionData fusionData = new RPC_DATA_FusionData();

	public uint timestampServer;
	public uint mLeaderboardUpdateRateInSec;
	public ushort mAdvertiseRewardCooldown;

	/// <summary>
	/// Owned resource amounts keyed by resource id, filled from the stream and later changed by
	/// ChangeCount; an id with no entry counts as never collected, and getResourceCountFromID
	/// returns -1 for it.
	/// </summary>
	public Dictionary<int, PlayerCollected> collectedResources = new Dictionary<int, PlayerCollected>();
	/// <summary>
	/// Owned creatures keyed by creature id, holding count and currentLevel; hasCollectedCreature
	/// and GetMinigameFirstTimeMonster treat any entry as collected, whatever its count.
	/// </summary>
	public Dictionary<int, PlayerCollectedCreature> collectedCreatures = new Dictionary<int, PlayerCollectedCreature>(); 
	public LaborData laborData = new LaborData();
	public ShopData shopData = new ShopData();
	public RPC_DATA_Loca locaData = new RPC_DATA_Loca();
	public RPC_DATA_Core_XP mXpCore = new RPC_DATA_Core_XP();
	public RPC_DATA_Config_Minigame mConfigMinigame = new RPC_DATA_Config_Minigame();

	/// <summary>
	/// Counts as read from the stream; only getDataForDebugging uses them, and they do not follow
	/// later dictionary changes.
	/// </summary>
	private int countPlayerResources = 0;
	private int countPlayerCreatures = 0;

	// constructors
	public RPC_LS_ClientDatabaseInit () : base(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT) {}
	/// <summary>
	/// Fields are read strictly in the order the server writes them, so moving or skipping any read
	/// shifts every later field.
	/// </summary>
	public RPC_LS_ClientDatabaseInit (byte[] stream) : base (stream) 
	{

		// time
		timestampServer = builder.Read_UINT4 ();
		// Both values are read as 2 bytes, so each lies in 0 to 65535 whatever the field's
		// declared type.
		mLeaderboardUpdateRateInSec = builder.Read_UINT2 ();
		mAdvertiseRewardCooldown = builder.Read_UINT2 ();

		// default player ressource
		playerData = new RPC_Data_PlayerData (builder);

		// shopData is reset here and not read from the stream.
		shopData = new ShopData ();

		// resources count
		countPlayerResources = builder.Read_UINT2 ();
		collectedResources = new Dictionary<int, PlayerCollected> ();
		for (int i = 0; i < countPlayerResources; i++) 
		{
			// read collected Resource from Stream : resourceID, currentCountPlayerhas
			PlayerCollected pc = new PlayerCollected (builder);
			// Indexer assignment, so a repeated id overwrites the earlier entry instead of
			// throwing.
			collectedResources [pc.id] = pc;
		}

		// creatures count
		countPlayerCreatures = builder.Read_UINT2 ();
		// Unlike the resources, the creature dictionary is not recreated first, so entries go into
		// the instance made by the field initializer.
		for (int i = 0; i < countPlayerCreatures; i++) 
		{
			// read collected Creature from Stream : creatureID, currrentCountPlayerHas
			PlayerCollectedCreature pc = new PlayerCollectedCreature (builder);
			collectedCreatures [pc.id] = pc;
		}

		laborData = new LaborData (builder);

		staticShopOffers = new RPC_Data_StaticShopOffers (builder);
		fusionData = new RPC_DATA_FusionData(builder);
		locaData = new RPC_DATA_Loca (builder);

		mXpCore = new RPC_DATA_Core_XP (builder);

		mConfigMinigame = new RPC_DATA_Config_Minigame (builder);

		// Called only after every field has been read, so FusionMaster receives the complete data.
		FusionMaster.Init (this);
		// The event is static, so every instance built from a stream adds one more logging handler
		// to it.
		eventNewReward += NewRewardItemLogNotification;
	}

	public override string getDataForDebugging()
	{
		// Prints the header fields and player data, skips the large tables, and ends with counts:
		// the first two come from the stream, the rest from laborData.
		string dm = "RPC_LS_ClientDatabaseInit:\n";
		dm += base.getDataForDebugging ();
		dm += "timestampServer=" + timestampServer + "\n";
		dm += "mLeaderboardUpdateRateInSec=" + mLeaderboardUpdateRateInSec + "\n";
		dm += playerData.getDataForDebugging ();
		dm += "[TO_MUCH]...\n";
		dm += "Summary:\n";
		dm += "countPlayerResources="+countPlayerResources+"\n";
		dm += "countPlayerCreatures="+countPlayerCreatures+"\n";
		dm += "countResources="+laborData.countResources+"\n";
		dm += "countSetColorsResource="+laborData.countSetColorsResource+"\n";
		dm += "countCreatures="+laborData.countCreatures+"\n";
		dm += "countSetColorsCreatures="+laborData.countSetColorsCreatures+"\n";
		return dm;
	}

	/// <summary>
	/// Linear search over laborData.resources; returns the first match's idResourceComboBonus, or 0
	/// when the resource id is unknown.
	/// </summary>
	public int GetComboBonusFor( int ressourceID )
	{
		for (int i = 0; i < laborData.resources.Count; i++) 
		{
			if( laborData.resources[i].id == ressourceID )
			{
				return laborData.resources[i].idResourceComboBonus;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns -1 when a resource or creature has no entry, so 0 (collected but used up) and -1
	/// (never collected) mean different things. Currency amounts come from the player's currency
	/// record, and any other type logs an error and falls through to -1.
	/// </summary>
	public int getResourceCountFromID( int resourceID, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE )
	{
		switch (ingredientType) 
		{
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE:
			{
				if( collectedResources.ContainsKey( resourceID ) )
				{
					return collectedResources[resourceID].count;
				}
				break;
			}
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			{
				if (collectedCreatures.ContainsKey (resourceID))
				{
					return collectedCreatures[resourceID].count;
				}
				break;
			}
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CURRENCY:
			{
				return playerData.mPlayerCurrency.getCurrencyByID( resourceID ).mCurrent;
			}
		default:
			Debug.LogError( "TODO with Dana: default handling needed @ getResourceCountFromID(" + resourceID + "," + ingredientType + ")" );
			break;
		}
		return -1;
	}

	/// <summary>
	/// Every ingredient is reduced by its per-recipe count times the crafted quantity, and the
	/// result is added the same way. For example, crafting 3 of a recipe that takes 2 of an
	/// ingredient deducts 6 of it.
	/// </summary>
	public void ChangeCount(RPC_CS_Craft rpc)
	{
		foreach (RPC_DATA_RecipeIngredient ingredient in rpc._recipe.mIngredients) 
		{
			// Ingredients are deducted before the result is added, and every call goes through the
			// overload below, so ids of 1 or lower and zero amounts are skipped.
			ChangeCount (ingredient.mIdResult, -rpc._quantity * ingredient.mCount, ingredient.mIngredientType);
		}
		ChangeCount (rpc._recipe.mResult.mIdResult, rpc._quantity * rpc._recipe.mResult.mCount, rpc._recipe.mResult.mIngredientType);
	}

	/// <summary>
	/// Applies a signed delta to the owned amount and creates an entry when the id is new. Currency
	/// and other types match no case and change nothing.
	/// </summary>
	public void ChangeCount(int ID, int count, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE )
	{
		// count may be negative
		if(ID <= 1 || count == 0)
			return;

		switch (ingredientType) 
		{
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE:
			// An existing resource goes through AddResource; a new id starts with the delta as its
			// count.
			if (collectedResources.ContainsKey (ID))
				collectedResources [ID].AddResource(count);
			else
				collectedResources [ID] = new PlayerCollected (ID, count);
			break;
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			// A new creature starts with the delta as count and 1 as the third constructor value,
			// the slot Fusion_IncreaseLevel fills with the starting level.
			if (collectedCreatures.ContainsKey (ID))
				collectedCreatures [ID].count += count;
			else
				collectedCreatures [ID] = new PlayerCollectedCreature (ID, count, 1);
			break;
		}
	}

	/// <summary>
	/// Returns the 1-based index of the color group and of the set within it whose recipes produce
	/// creatureID, e.g. (2, 3) for the third set of the second group; (0, 0) when no recipe
	/// matches. Only creature sets are searched.
	/// </summary>
	public KeyValuePair<int, int> GetColorAndTierLevelForCreature(int creatureID)
	{
		for (int i = 0; i < laborData.craftingSetsCreatures.Count; i++)
			for (int j = 0; j < laborData.craftingSetsCreatures[i].craftingSets.Count; j++)
				for (int k = 0; k < laborData.craftingSetsCreatures[i].craftingSets[j].receipts.Count; k++)
					if (laborData.craftingSetsCreatures[i].craftingSets[j].receipts[k].mResult.mIdResult == creatureID)
						return new KeyValuePair<int, int>(i + 1, j + 1);

		return new KeyValuePair<int, int>(0, 0);
	}

	/// <summary>
	/// Maps a set id to a color through its 1-based group index; creature groups are searched
	/// before resource groups, and SET_COLOR_INVALIDE is returned on a miss.
	/// </summary>
	public SET_COLOR GetColorForSetId(int setID)
	{
		for (int i = 0; i < laborData.craftingSetsCreatures.Count; i++)
			for (int j = 0; j < laborData.craftingSetsCreatures[i].craftingSets.Count; j++)
				if (laborData.craftingSetsCreatures[i].craftingSets[j].setID == setID)
					return (SET_COLOR)(i + 1);

		for (int i = 0; i < laborData.craftingSetsResources.Count; i++)
			for (int j = 0; j < laborData.craftingSetsResources[i].craftingSets.Count; j++)
				if (laborData.craftingSetsResources[i].craftingSets[j].setID == setID)
					return (SET_COLOR)(i + 1);

		return SET_COLOR.SET_COLOR_INVALIDE;
	}

	/// <summary>
	/// Like GetColorAndTierLevelForCreature, except that Value is the set's own setID rather than
	/// its position; (0, 0) on a miss.
	/// </summary>
	public KeyValuePair<int, int> GetColorAndSetIDForCreature(int creatureID)
	{
		for (int i = 0; i < laborData.craftingSetsCreatures.Count; i++)
			for (int j = 0; j < laborData.craftingSetsCreatures[i].craftingSets.Count; j++)
				for (int k = 0; k < laborData.craftingSetsCreatures[i].craftingSets[j].receipts.Count; k++)
					if (laborData.craftingSetsCreatures[i].craftingSets[j].receipts[k].mResult.mIdResult == creatureID)
						return new KeyValuePair<int, int>(i + 1, laborData.craftingSetsCreatures[i].craftingSets[j].setID);

		return new KeyValuePair<int, int>(0, 0);
	}

	/// <summary>
	/// Returns the setID of the first creature set with a recipe producing creatureID, or 0 when
	/// none does.
	/// </summary>
	public int GetSetIDForCreature(int creatureID)
	{
		for (int i = 0; i < laborData.craftingSetsCreatures.Count; i++)
			for (int j = 0; j < laborData.craftingSetsCreatures[i].craftingSets.Count; j++)
				for (int k = 0; k < laborData.craftingSetsCreatures[i].craftingSets[j].receipts.Count; k++)
					if (laborData.craftingSetsCreatures[i].craftingSets[j].receipts[k].mResult.mIdResult == creatureID)
						return laborData.craftingSetsCreatures[i].craftingSets[j].setID;

		return 0;
	}

	/// <summary>
	/// Builds the lower-case bundle name from the creature's 1-based color and set positions: color
	/// 2, set 3 gives creaturespritesc2s3.core, or creaturedetailspritesc2s3.core when detailed. An
	/// unknown creature yields c0s0, and other types return an empty string.
	/// </summary>
	public string getABStringFromResource( int id, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, bool detailed=false )
	{
		switch (ingredientType) {
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			KeyValuePair<int, int> ids = GetColorAndTierLevelForCreature (id);

		    if (detailed)
				return "creaturedetailspritesc" + ids.Key + "s" + ids.Value + ".core";
		    else
				return "creaturespritesc" + ids.Key + "s" + ids.Value + ".core";
		}
		return string.Empty;
	}

	/// <summary>
	/// Here setID is taken as a 0-based set position and colID as given: colID 2 with setID 2 gives
	/// creaturespritesc2s3.core. Non-creature types return an empty string.
	/// </summary>
	public string getABStringFromids(int colID,int setID, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, bool detailed=false )
	{
		switch (ingredientType) 
		{
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			if (detailed)
				return "creaturedetailspritesc" + colID + "s" + (setID+1) + ".core";
			else
				return "creaturespritesc" + colID + "s" + (setID+1) + ".core";
		}
		return string.Empty;
	}

	/// <summary>
	/// Same numbering as getABStringFromids but in mixed case and without .core: colID 2 with setID
	/// 2 gives CreatureSpritesC2S3.
	/// </summary>
	public string getABPrefabFromids(int colID,int setID, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, bool detailed=false )
	{
		switch (ingredientType) 
		{
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			if (detailed)
				return "CreatureDetailSpritesC" + colID + "S" + (setID+1);
			else
				return "CreatureSpritesC" + colID + "S" + (setID+1);
		}
		return string.Empty;
	}

	/// <summary>
	/// Mixed-case name from the creature's looked-up positions, without .core: color 1, set 4 gives
	/// CreatureSpritesC1S4.
	/// </summary>
	public string getABPrefabFromResource( int id, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, bool detailed=false )
	{
		switch (ingredientType) 
		{
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			KeyValuePair<int, int> ids = GetColorAndTierLevelForCreature (id);

			if (detailed)
				return "CreatureDetailSpritesC" + ids.Key + "S" + ids.Value;
			else
				return "CreatureSpritesC" + ids.Key + "S" + ids.Value;
		}
		return string.Empty;
	}

	/// <summary>
	/// Linear search in the resource or creature definitions. On a miss, or for any other type, it
	/// logs an error and returns a new empty CraftingResource instead of null.
	/// </summary>
	public CraftingBase GetResourceWithID(int ressourceID, CRAFTING_INGREDIENT_TYPE ingredientType)
	{
		switch (ingredientType) 
		{
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE:
			for (int i = 0; i < laborData.resources.Count; i++)
				if (laborData.resources[i].id == ressourceID)
					return laborData.resources[i];
			break;
		case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
			for (int i = 0; i < laborData.creatures.Count; i++)
				if (laborData.creatures[i].id == ressourceID)
					return laborData.creatures[i];
			break;
		}

		Utility.Debug ("CraftingResource GetResourceWithID( ressourceID=" + ressourceID + " )", LogType.Error);
		return new CraftingResource();
	}

	/// <summary>
	/// True as soon as any recipe in the set passes CraftableChecker for quantity 1. Counts are
	/// read through the static instance, not through this object, and a count of -1 is passed on as
	/// not collected yet.
	/// </summary>
	public bool isSetCraftable( CraftingSet set)
	{
		for (int i = 0; i < set.receipts.Count; i++) 
		{
			// Get Ressource Count
			int count = RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID ( set.receipts[i].mResult.mIdResult, set.receipts[i].mResult.mIngredientType );
			bool playerHasNotCollectedYet = count == -1;
			// Check Ressource Count
			CraftableChecker cc = new CraftableChecker( set.receipts[i], 1);
			if (cc.IsRecipeCraftable (1, playerHasNotCollectedYet))
				return true;
		}

		return false;
	}



	/// <summary>
	/// returns first Set in the list. the set Id can differ from the index !
	/// </summary>
	public CraftingSet GetSet(int setID)
	{
		// Creature groups are searched before resource groups; a miss logs an error and returns a
		// new empty CraftingSet.
		for (int i = 0; i < laborData.craftingSetsCreatures.Count; i++)
			for (int j = 0; j < laborData.craftingSetsCreatures[i].craftingSets.Count; j++)
				if (laborData.craftingSetsCreatures[i].craftingSets[j].setID == setID)
					return laborData.craftingSetsCreatures[i].craftingSets[j];

		for (int i = 0; i < laborData.craftingSetsResources.Count; i++)
			for (int j = 0; j < laborData.craftingSetsResources [i].craftingSets.Count; j++)
				if (laborData.craftingSetsResources[i].craftingSets[j].setID == setID)
					return laborData.craftingSetsResources [i].craftingSets [j];

		Debug.LogError ("Did not found Set with id: " + setID);
		return new CraftingSet ();
	}

	/// <summary>
	/// returns first CraftingCreature
	/// </summary>
	public CraftingCreature getCreatureWithId(int creatureId)
	{
		foreach (CraftingCreature crea in laborData.creatures) 
		{
			if (crea.id == creatureId)
				return crea;
		}

		// A missing id throws, so callers receive either a creature or an exception, never null.
		throw new System.NullReferenceException ("RPC_LS_ClientDatabaseInit::getCreatureWithId(" + creatureId + ") not found!");
	}


	/// <summary>
	/// get the Champion for a SetId. SetIds can slip - not the right method beware!
	/// </summary>
	public CraftingCreature getChampion(int setId)
	{
		// Returns the first recipe result whose creature is a champion. getCreatureWithId throws
		// if a recipe result checked before the champion is not a known creature, and a set with
		// no champion throws too.
		CraftingSet set = laborData.GetSetBy (setId);
		foreach (Recipe receipe in set.receipts) 
		{
			CraftingCreature crea = getCreatureWithId (receipe.mResult.mIdResult);
			if( crea.creatureType == CREATURE_TYPE.CREATURE_TYPE_CHAMPION )
			{
				return crea;
			}
		}
		throw new System.NullReferenceException ("RPC_LS_ClientDatabaseInit::getChampionId(" + setId + ") not found!");
	}

	/// <summary>
	/// True whenever the player has an entry for the creature, whatever its count.
	/// </summary>
	public bool hasCollectedCreature(int creatureId)
	{
		if (!collectedCreatures.ContainsKey (creatureId))
			return false;
		return true;
	}

	/// <summary>
	/// Returns null rather than throwing when there is no entry.
	/// </summary>
	public PlayerCollectedCreature GetCollectedCreature(int creatureId)
	{
		if (!collectedCreatures.ContainsKey (creatureId))
			return null;
		return collectedCreatures [creatureId];
	}

	/// <summary>
	/// Scores the collected creatures of the set (champion 10, monster 2, minion 1) against a fixed
	/// 30 and floors the result to a whole percent: one champion and two monsters give 14 / 30 *
	/// 100 = 46.67, returned as 46. The result is not capped at 100.
	/// </summary>
	public int getPercentForSetId(int setId)
	{
		double percentInCompare = 30.0;
		double summary = 0.0;
		CraftingSet set = laborData.GetSetBy (setId);
		foreach (Recipe receipe in set.receipts) 
		{
			CraftingCreature crea = getCreatureWithId (receipe.mResult.mIdResult);
			if (hasCollectedCreature (crea.id))
			{
				switch( crea.creatureType )
				{
				case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
					summary += 10.0;
					break;
				case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
					summary += 2.0;
					break;
				case CREATURE_TYPE.CREATURE_TYPE_MINION:
					summary += 1.0;
					break;
				}

			}
		}
		double percentValue = (System.Math.Floor(summary / percentInCompare * 100.0));
		return System.Convert.ToInt32(percentValue);
	}


	/// <summary>
	/// When merging 3 similar Creatures, the resulting Champion account has his level boosted: this is what this method is about. 
	/// Can also be used to increase a Creature level by (1) with additionalLevel=+1 ... or lower a Creatures level by passing an negative number.
	/// return false on every error."
	/// </summary>
	public bool Fusion_IncreaseLevel(int idCreature, int additionalLevel = 1)
	{
		// A creature with no entry is added with count 1 and level 1 + additionalLevel; a negative
		// change for such a creature returns false and adds nothing.
		if( !collectedCreatures.ContainsKey( idCreature ) )
		{
			if (additionalLevel < 0)
				return false;
			
			collectedCreatures.Add(idCreature, new PlayerCollectedCreature(idCreature, 1, 1+ additionalLevel));
		}
		else
		{
			collectedCreatures[idCreature].currentLevel += additionalLevel;
		}
		// The level is clamped to 0..FusionMaster.GetMaxLevel, so level 4 plus 3 with a maximum of
		// 5 ends at 5. getCreatureWithId throws for an unknown id, after the dictionary has
		// already been changed.
		PlayerCollectedCreature pc = collectedCreatures [idCreature];
		CraftingCreature crea = getCreatureWithId (idCreature);
		int maxLevel = FusionMaster.GetMaxLevel (crea);
		if (pc.currentLevel > maxLevel) 
		{
			pc.currentLevel = maxLevel;
		}
		if (pc.currentLevel < 0)
		{
			pc.currentLevel = 0;
		}
		return true;
	}



	/// <summary>
	/// Starts with an empty handler, so raising the event never needs a null check.
	/// </summary>
	public static event RewardItemAddDelegate eventNewReward = delegate(RewardItem reward) {return;};
	public delegate void RewardItemAddDelegate (RewardItem reward);

	public void AddRewardsToAccount( List<RewardItem> rewards )
	{
		for (int i = 0; i < rewards.Count; i++) 
		{
			// Each reward is applied as if it came from the REWARDS page.
			AddRewardsToAccount (rewards[i], GAME_PAGES.REWARDS);
		}
	}

	/// <summary>
	/// Routes a reward by type: typeValue holds the resource, creature or set id, subType the
	/// currency, and count the amount. Handled rewards raise eventNewReward; an unknown type logs,
	/// shows a popup whose callback restarts the game, and returns without raising it.
	/// </summary>
	public void AddRewardsToAccount ( RewardItem reward, GAME_PAGES callerPage = GAME_PAGES.REWARDS )
	{
		switch( reward.type )
		{
		case REWARD_TYPE.REWARD_TYPE_RESSOURCE:
			ChangeCount (reward.typeValue, reward.count, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE);
			break;
		case REWARD_TYPE.REWARD_TYPE_CREATURE:
			ChangeCount (reward.typeValue, reward.count, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);
			break;
		case REWARD_TYPE.RADAR_RADIUS_ADD:
			RadarRadiusIncreased( reward.count );
			break;
		case REWARD_TYPE.CREATURE_LEVEL_ADD:
			// For this type, count is the number of levels added to creature typeValue.
			IncreaseCreatureLevel( reward.typeValue, reward.count );
			break;
		case REWARD_TYPE.PLAYER_XP:
			AddXpFromShopToPlayer( reward.count );
			break;
		case REWARD_TYPE.CREATURE_SET:
			AddCreatureSetToPlayer( reward.typeValue, reward.count );
			break;
		case REWARD_TYPE.REWARD_TYPE_CURRENCY:
			playerData.mPlayerCurrency.addCurrency( reward.subType, reward.count, callerPage );
			break;
		case REWARD_TYPE.CAP_EXTENSION_SPECIFIC_CURRENCY:
			playerData.mPlayerCurrency.increaseCap( reward.subType, reward.count );
			break;
		case REWARD_TYPE.CAP_EXTENSION_ALL_CURRENCY:
			playerData.mPlayerCurrency.increaseCapAll( reward.count );
			break;
		default:
			Debug.LogError ( "Error on RPC_LS_ClientDatabaseInit::AddRewardToAccount() - REWARD_TYPE=" + reward.type + " unhandeled !" );
			InfoManager.ShowNotification(
				Localization.Get("GENERAL_ERROR_POPUP_BODY"),
				Localization.Get("GENERAL_ERROR_POPUP_HEADER"),
				"InfoBox",
				InfoManager.OnRestartGame);
			return;
		}

		eventNewReward( reward );
	}

	private void AddXpFromShopToPlayer( int xpCount )
	{
		XpManager.AddXpFromShop ((uint)xpCount);
	}

	/// <summary>
	/// Handler attached in the stream constructor; it logs each reward's debug text.
	/// </summary>
	private void NewRewardItemLogNotification( RewardItem reward )
	{
		Debug.Log ( "New Reward item add to account:\n" + reward.getDataForDebugging() );
	}

	private void RestorePortalEnergy ()
	{
		// will do nothing, since energy change is hardcoded for now ...
	}

	/// <summary>
	/// Only logs the amount; no radius state changes here.
	/// </summary>
	private void RadarRadiusIncreased( int additionalRadius )
	{
		Debug.Log ( "RPC_LS_ClientDatabaseInit::RadarRadiusIncreased(" + additionalRadius + ") - done, TODO: fire event or whatever" );
	}

	private void IncreaseCreatureLevel( int idCreature, int additionalLevel )
	{
		Fusion_IncreaseLevel ( idCreature, additionalLevel );
	}

	/// <summary>
	/// Grants every recipe result of the set multiplied by countToAdd, so a recipe yielding 2 with
	/// countToAdd 3 adds 6. Currency results only log an error, and other types throw
	/// NotImplementedException, which can happen after earlier recipes were already granted.
	/// </summary>
	private void AddCreatureSetToPlayer( int idCreatureSet, int countToAdd )
	{
		CraftingSet set = GetSet (idCreatureSet);
		foreach (Recipe r in set.receipts) 
		{

			switch (r.mResult.mIngredientType) 
			{
			case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE:
				ChangeCount( r.mResult.mIdResult, r.mResult.mCount * countToAdd, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE );
				break;
			case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
				ChangeCount( r.mResult.mIdResult, r.mResult.mCount * countToAdd, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE );
				break;
			case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CURRENCY:
				Debug.LogError ( "TODO: AddCreatureSetToPlayer(" + idCreatureSet + "," + countToAdd + ")" );
				break;
			default:
				throw new System.NotImplementedException ( "unhandeled r.typeResult=" + r.mResult.mIngredientType + " @ AddCreatureSetToPlayer( idCreatureSet=" + idCreatureSet + ", countToAdd="+countToAdd+" )" );
			}

		}
	}



	/// <summary>
	/// Sums currentLevel over all collected creatures; 0 when there are none.
	/// </summary>
	public int getTotalCreatureLevel()
	{
		int totalLvl = 0;
		foreach (KeyValuePair<int, PlayerCollectedCreature> crea in collectedCreatures) 
		{
			totalLvl += crea.Value.currentLevel;
		}
		return totalLvl;
	}

	/// <summary>
	/// Adds one percent per total creature level, so a total of 25 gives 1.25.
	/// </summary>
	public float getXpMultiplyerTotalCreatureLevel()
	{
		return 1.0f + ((float)getTotalCreatureLevel () / 100.0f);
	}

	/// <summary>
	/// When the item is a new Fighting, return RPC_Event_FirstTimeMonster with the 4 upcoming Rewards. 
	/// When not an error or NutinMercy happens.
	/// </summary>
	public RPC_Event_FirstTimeMonster GetMinigameFirstTimeMonster(RewardItem item)
	{
		// Only a creature reward for a monster the player has not collected yet gets an event;
		// every other case returns null.
		if (item.type != REWARD_TYPE.REWARD_TYPE_CREATURE)
			return null;

		CraftingCreature crea = getCreatureWithId (item.typeValue);
		if (crea.creatureType != CREATURE_TYPE.CREATURE_TYPE_MONSTER)
			return null;

		PlayerCollectedCreature pcc = GetCollectedCreature (item.typeValue);
		if (pcc != null)
			return null;

		// ok, lets make RPC_Event_FirstTimeMonster
		KeyValuePair<int, int> colAndSetId = GetColorAndSetIDForCreature (item.typeValue);
		CraftingSet set = GetSet (colAndSetId.Value);
		RPC_Event_FirstTimeMonster ret = null;
		for (int i = 0; i < set.receipts.Count; i++) 
		{

			foreach (Recipe r in set.receipts) 
			{
				Recipe rec = set.receipts [i];
				if (rec.mResult.mIngredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE && rec.mResult.mIdResult == crea.id)
				{
					ret = new RPC_Event_FirstTimeMonster ();
					ret.mIDMonster = (uint)crea.id;
					for (int j = i + 1; j < i + 4; j++) 
					{
						Recipe recipeReward = set.receipts [j];
						ret.rewards.Add (new RewardItem (REWARD_TYPE.REWARD_TYPE_CREATURE, 0, recipeReward.mResult.mIdResult, 1));
					}
					break;
				}
			}

		}
		// Null here means no recipe in the set produced the monster.
		if (ret == null)
		{
			Debug.LogError ("RPC_LS_ClientDatabaseInit::GetMinigameFirstTimeMonster : error - no Recipe for Creature.id=" + item.typeValue + " found\nreturn NULL;");
			return null;
		}
		return ret;
	}
}
