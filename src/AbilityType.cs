/// <summary>
/// Ability effect kinds, NONE at zero, from HEALTH through DRAW_MINIONS at 7.
/// </summary>
public enum AbilityType
{
	NONE = 0,
	HEALTH = 1,
	HEALTH_PER_MINION = 2,
	DAMAGE = 3,
	DAMAGE_PER_MINION = 4,
	BANISH_RANDOM_RIVAL_MINION = 5,
	BLOCK_RANDOM_MONSTERS = 6,
	DRAW_MINIONS = 7
}
