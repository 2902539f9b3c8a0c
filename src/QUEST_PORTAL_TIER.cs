/// <summary>
/// Portal tiers, where TIER_1 to TIER_5 hold 1 to 5 and COUNT is 6.
/// </summary>
public enum QUEST_PORTAL_TIER
{
    INVALID,
    TIER_1,
    TIER_2,
    TIER_3,
    TIER_4,
    TIER_5,
    COUNT
}
