/*
 * Reward control for a creature. On construction it looks up the creature's set colour, the recipe
 * that produces it, and that result's fusion data. The other properties are derived from these.
 * ExpSource and Experience report first-craft XP by creature type, Tier reads the creature's tier,
 * and GetAbilityText formats the ability lines. It also finds or removes this creature's entry in
 * the shared RewardsPage first-time-monster list.
 */
using System;
using UnityEngine;

public class RewardCreatureControl : RewardControl 
{
    private Color _color;
    private Recipe _recipe;
    private CreatureFusionData _fusionData;

    #region CONSTURCUTORS
    public RewardCreatureControl(RewardItem model) : base(model)
    {
        // The creature resource's idSetColor is used as an index into the shared
        // ResourceColorTypes table.
        Color = Utility.Instance.ResourceColorTypes[(int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(TypeValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE).idSetColor];
        Recipe = RPC_LS_ClientDatabaseInit.instance.laborData.GetRecipeFromResultID(TypeValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);
        // Needs Recipe to be set on the line above, because the fusion data is looked up by the
        // recipe's result ID.
        FusionData = FusionMaster.GetCreatureFusionData(Recipe.mResult.mIdResult);
    }
    #endregion //CONSTURCUTORS


    #region PROPERTIES
    public override string Name
    {
        get { return Localization.Get("CreatureName" + TypeValue.ToString("00")).ToUpper(); }
    }

    public string Subtitle
    {
        get { return Localization.Get("CreatureTitle" + TypeValue.ToString("00")); }
    }

    public Color Color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Recipe Recipe
    {
        get { return _recipe; }
        set { _recipe = value; }
    }
    
    public CreatureFusionData FusionData
    {
        get { return _fusionData; }
        set { _fusionData = value; }
    }

    public EXP_SOURCES? ExpSource
    {
        get
        {
            // A first-craft XP source is reported only when the resource count lookup returns a
            // negative value. Creature types other than minion, monster or champion fall through
            // to null as well.
            if (RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(TypeValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE) < 0)
            {
                switch (FusionData.creature.creatureType)
                {
                    case CREATURE_TYPE.CREATURE_TYPE_MINION:    return EXP_SOURCES.CRAFTING_FIRST_MINION;
                    case CREATURE_TYPE.CREATURE_TYPE_MONSTER:   return EXP_SOURCES.CRAFTING_FIRST_MONSTER;
                    case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:  return EXP_SOURCES.CRAFTING_FIRST_CHAMPION;
                }
            }

            return null;
        }
    }

    public long? Experience
    {
        // XP is computed at level 1. The result is null whenever ExpSource is null, so callers can
        // tell "no XP" apart from zero.
        get { return ExpSource != null ? (long?)XpManager.GetXpFromCreature(FusionData, 1, false, false) : null; }
    }
    
    public uint Tier
    {
        // The tier lookup's Value is cast to uint. A negative value would wrap around.
        get { return (uint)RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(FusionData.creature.id).Value; }
    }
	#endregion //PROPERTIES

    #region FUNCTIONS
    public string GetAbilityText(int index)
    {
        switch (index)
        {
            // Index 0 is the positive ability. The last argument tells the formatter whether the
            // creature is currently fusable.
            case 0: return FusionMaster.FormatLoca(FusionData, (int)FusionData.creature.abilityPos.setId, FusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE);
            // Only monsters get a second, negative ability line. Every other type, and any index
            // other than 0 or 1, returns null, which the view uses to hide that row.
            case 1: return FusionData.creature.creatureType == CREATURE_TYPE.CREATURE_TYPE_MONSTER ? FusionMaster.FormatLoca(FusionData, (int)FusionData.creature.abilityNeg.setId, FusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE) : null;
        }

        return null;
    }
    
    public RPC_Event_FirstTimeMonster FirstTimeMonsterData
    {
	    get
	    {
		    // A linear search of the shared list. Only the first entry whose mIDMonster equals
		    // TypeValue is returned, and null if none matches.
		    for (int i = 0; i < RewardsPage.FirstTimeMonsterData.Count; i++)
		    {
			    if (TypeValue == RewardsPage.FirstTimeMonsterData[i].mIDMonster)
			    {
				    return RewardsPage.FirstTimeMonsterData[i];
			    }
		    }

		    return null;
	    }
    }
    
    public void RemoveFirstTimeMonsterData()
    {
	    for (int i = 0; i < RewardsPage.FirstTimeMonsterData.Count; i++)
	    {
		    if (TypeValue == RewardsPage.FirstTimeMonsterData[i].mIDMonster)
		    {
			    // The break stops at the first match, so at most one entry is removed per call,
			    // even when duplicates exist.
			    RewardsPage.FirstTimeMonsterData.RemoveAt(i);
			    break;
		    }
	    }
    }
    #endregion
}
