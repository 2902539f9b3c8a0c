/// <summary>
/// Ability target kinds; SPAWNED_CREATURE and ENEMY_CREATURE take values after COUNT.
/// </summary>
public enum ABILITY_TARGET
{
	INVALIDE = 0,
	CHAMPION = 1,
	MINION = 2,
	MINION_STACK = 3,
	MONSTER = 4,
	PLAYER = 5,
	COUNT = 6,
	SPAWNED_CREATURE = 7,
	ENEMY_CREATURE = 8
}
