using System;
using System.Collections.Generic;

/// <summary>
/// A creature of the crafting catalogue with the base values FusionMaster levels up. Wire layout:
/// CraftingBase (u16 id | u8 idSetColor | u8 idQualityLevel) | u8 CREATURE_TYPE creatureType |
/// u8 n × {u8 CREATURE_STATE | u16 value} stats | u8 n × {u8 CREATURE_BONUS | f32 factor per level}
/// ownBonusPerLevel | u8 n × {u8 CREATURE_PASSIVE_BONUS | f32 value at level 1 | f32 gain per
/// level} passiveBonus | u16 abilityPos.setId | u16 abilityNeg.setId (each an RPC_Data_DS_AbilitySet).
/// </summary>
[Serializable]
public class CraftingCreature : CraftingBase
{
    public CREATURE_TYPE creatureType;
    public Dictionary<CREATURE_STATE, int> stats = new Dictionary<CREATURE_STATE, int>();
    public Dictionary<CREATURE_BONUS, float> ownBonusPerLevel = new Dictionary<CREATURE_BONUS, float>();
    /// <summary>
    /// Key: value at level 1, Value: gain per further level (FusionMaster.CalculateTotalPassiveBoni).
    /// </summary>
    public Dictionary<CREATURE_PASSIVE_BONUS, KeyValuePair<float, float>> passiveBonus = new Dictionary<CREATURE_PASSIVE_BONUS, KeyValuePair<float, float>>();
    /// <summary>
    /// Ability set on the player's side; for a monster abilityNeg is the one on the rival's side.
    /// </summary>
    public RPC_Data_DS_AbilitySet abilityPos = new RPC_Data_DS_AbilitySet();
    public RPC_Data_DS_AbilitySet abilityNeg = new RPC_Data_DS_AbilitySet();

    public CraftingCreature(RPC_Builder b)
        : base(b)
    {
        creatureType = (CREATURE_TYPE)b.Read_UINT1();

        int count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            CREATURE_STATE state = (CREATURE_STATE)b.Read_UINT1();
            stats[state] = b.Read_UINT2();
        }

        count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            CREATURE_BONUS bonus = (CREATURE_BONUS)b.Read_UINT1();
            ownBonusPerLevel[bonus] = b.Read_FLOAT4();
        }

        count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            CREATURE_PASSIVE_BONUS bonus = (CREATURE_PASSIVE_BONUS)b.Read_UINT1();
            float valueAtLevelOne = b.Read_FLOAT4();
            passiveBonus[bonus] = new KeyValuePair<float, float>(valueAtLevelOne, b.Read_FLOAT4());
        }

        abilityPos = new RPC_Data_DS_AbilitySet(b);
        abilityNeg = new RPC_Data_DS_AbilitySet(b);
    }

    public override string getDataForDebugging()
    {
        string retVal = base.getDataForDebugging();
        retVal += " creatureType = " + creatureType + "\n";
        foreach (KeyValuePair<CREATURE_STATE, int> kvp in stats)
        {
            retVal += " stats[" + kvp.Key + "] = " + kvp.Value + "\n";
        }
        foreach (KeyValuePair<CREATURE_BONUS, float> kvp in ownBonusPerLevel)
        {
            retVal += " ownBonusPerLevel[" + kvp.Key + "] = " + kvp.Value + "\n";
        }
        foreach (KeyValuePair<CREATURE_PASSIVE_BONUS, KeyValuePair<float, float>> kvp in passiveBonus)
        {
            retVal += " passiveBonus[" + kvp.Key + "] = " + kvp.Value.Key + " + " + kvp.Value.Value + " per level\n";
        }
        retVal += " abilityPos.setId = " + abilityPos.setId + "\n";
        retVal += " abilityNeg.setId = " + abilityNeg.setId + "\n";
        return retVal;
    }
}
