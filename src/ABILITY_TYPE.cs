/// <summary>
/// Kind of an ability in the localisation data (Loca_Data_Ability.abilityType, one byte on the
/// wire). The numbers follow the order FusionMaster lists them in, after INVALIDE = 0.
/// </summary>
public enum ABILITY_TYPE
{
    INVALIDE = 0,
    DMG_SINGLE = 1,
    DMG_MULTI = 2,
    DMG_BURN = 3,
    DMG_FREEZE = 4,
    DMG_STUN = 5,
    DMG_SHOCK = 6,
    DMG_ARMOR_BREAK = 7,
    DMG_ATK_SPEED_DEBUFF = 8,
    DMG_HUNGER = 9,
    DMG_ID_BASED = 10,
    DMG_INSTANT_KILL = 11,
    HEAL = 12,
    BUFF_ATK_SPEED = 13,
    BUFF_DMG = 14,
    COUNT = 15
}
