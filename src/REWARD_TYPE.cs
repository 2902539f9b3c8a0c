using RpcDatasKind;

/// <summary>
/// Three members lack the REWARD_TYPE prefix but still take the next values, so reordering
/// renumbers everything after them.
/// </summary>
public enum REWARD_TYPE
{
    REWARD_TYPE_INVALIDE,
    REWARD_TYPE_SOFT_CURRENCY,
    REWARD_TYPE_HARD_CURRENCY,
    REWARD_TYPE_RESTORE_PORTAL_ENERGY,
    REWARD_TYPE_RESSOURCE,
    REWARD_TYPE_CREATURE,
    RADAR_RADIUS_ADD,
    CREATURE_LEVEL_ADD,
    PLAYER_XP,
    CREATURE_SET,
    REWARD_TYPE_CURRENCY,
    CAP_EXTENSION_SPECIFIC_CURRENCY,
    CAP_EXTENSION_ALL_CURRENCY,
    REWARD_TYPE_COUNT
}
