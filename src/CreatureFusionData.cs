using System.Collections.Generic;

/// <summary>
/// Fusion values of one creature at one level, filled by FusionMaster.GetCreatureFusionData: HP at
/// this and the next level, the soft currency cost and the duplicates needed to fuse to the next
/// level, and the bonuses at both levels. DuplicatesAvailable and fusionStatus are the player's live
/// values, set on each copy FusionMaster hands out.
/// </summary>
[System.Serializable]
public class CreatureFusionData
{
    public CraftingCreature creature;
    public int Level;
    public int HP;
    public int HPNextLevel;
    public int CostSC;
    public int DuplicatesAvailable;
    public int DuplicatesNeeded;
    public CREATURE_FUSION_STATUS fusionStatus;

    public Dictionary<CREATURE_BONUS, float> totalBoniForOtherCurrent = new Dictionary<CREATURE_BONUS, float>();
    public Dictionary<CREATURE_BONUS, float> totalBoniForOtherNextLevel = new Dictionary<CREATURE_BONUS, float>();
    public Dictionary<CREATURE_PASSIVE_BONUS, float> totalBoniPassiveCurrent = new Dictionary<CREATURE_PASSIVE_BONUS, float>();
    public Dictionary<CREATURE_PASSIVE_BONUS, float> totalBoniPassiveNextLevel = new Dictionary<CREATURE_PASSIVE_BONUS, float>();

    /// <summary>
    /// The formulas FusionMaster used, as text for debugging, e.g. FORMULA_HP_CURRENT.
    /// </summary>
    public Dictionary<string, string> calculationFormula = new Dictionary<string, string>();

    public CreatureFusionData()
    {
    }

    /// <summary>
    /// Copies the values; the dictionaries are copied too, so changing the copy leaves the original
    /// as it was. The creature is shared.
    /// </summary>
    public CreatureFusionData(CreatureFusionData other)
    {
        creature = other.creature;
        Level = other.Level;
        HP = other.HP;
        HPNextLevel = other.HPNextLevel;
        CostSC = other.CostSC;
        DuplicatesAvailable = other.DuplicatesAvailable;
        DuplicatesNeeded = other.DuplicatesNeeded;
        fusionStatus = other.fusionStatus;
        totalBoniForOtherCurrent = new Dictionary<CREATURE_BONUS, float>(other.totalBoniForOtherCurrent);
        totalBoniForOtherNextLevel = new Dictionary<CREATURE_BONUS, float>(other.totalBoniForOtherNextLevel);
        totalBoniPassiveCurrent = new Dictionary<CREATURE_PASSIVE_BONUS, float>(other.totalBoniPassiveCurrent);
        totalBoniPassiveNextLevel = new Dictionary<CREATURE_PASSIVE_BONUS, float>(other.totalBoniPassiveNextLevel);
        calculationFormula = new Dictionary<string, string>(other.calculationFormula);
    }

    public CreatureFusionData(CraftingCreature creature, int level)
    {
        this.creature = creature;
        Level = level;
    }

    /// <summary>
    /// A passive bonus is a multiplier, so a creature without it gives 1, which changes nothing.
    /// </summary>
    public float GETPassiveCurrent(CREATURE_PASSIVE_BONUS bonus)
    {
        float value;
        return totalBoniPassiveCurrent.TryGetValue(bonus, out value) ? value : 1f;
    }

    /// <summary>
    /// Without a value for the next level (at the maximum level) the current value is returned, so
    /// the gain shows as 0.
    /// </summary>
    public float GETPassiveNext(CREATURE_PASSIVE_BONUS bonus)
    {
        float value;
        return totalBoniPassiveNextLevel.TryGetValue(bonus, out value) ? value : GETPassiveCurrent(bonus);
    }

    public string getDataForDebugging()
    {
        string retVal = "CreatureFusionData:\n";
        retVal += creature == null ? " creature = null\n" : creature.getDataForDebugging();
        retVal += " Level = " + Level + "\n";
        retVal += " HP = " + HP + "\n";
        retVal += " HPNextLevel = " + HPNextLevel + "\n";
        retVal += " CostSC = " + CostSC + "\n";
        retVal += " DuplicatesAvailable = " + DuplicatesAvailable + "\n";
        retVal += " DuplicatesNeeded = " + DuplicatesNeeded + "\n";
        retVal += " fusionStatus = " + fusionStatus + "\n";
        foreach (KeyValuePair<CREATURE_BONUS, float> kvp in totalBoniForOtherCurrent)
        {
            retVal += " totalBoniForOtherCurrent[" + kvp.Key + "] = " + kvp.Value + "\n";
        }
        foreach (KeyValuePair<CREATURE_BONUS, float> kvp in totalBoniForOtherNextLevel)
        {
            retVal += " totalBoniForOtherNextLevel[" + kvp.Key + "] = " + kvp.Value + "\n";
        }
        foreach (KeyValuePair<CREATURE_PASSIVE_BONUS, float> kvp in totalBoniPassiveCurrent)
        {
            retVal += " totalBoniPassiveCurrent[" + kvp.Key + "] = " + kvp.Value + "\n";
        }
        foreach (KeyValuePair<CREATURE_PASSIVE_BONUS, float> kvp in totalBoniPassiveNextLevel)
        {
            retVal += " totalBoniPassiveNextLevel[" + kvp.Key + "] = " + kvp.Value + "\n";
        }
        foreach (KeyValuePair<string, string> kvp in calculationFormula)
        {
            retVal += " " + kvp.Key + " =" + kvp.Value + "\n";
        }
        return retVal;
    }
}
