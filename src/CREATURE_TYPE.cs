/// <summary>
/// Creature types minion, monster and champion; zero is invalid, CREATURE_TYPE_COUNT is 4.
/// </summary>
public enum CREATURE_TYPE
{
	CREATURE_TYPE_INVALIDE = 0,
	CREATURE_TYPE_MINION = 1,
	CREATURE_TYPE_MONSTER = 2,
	CREATURE_TYPE_CHAMPION = 3,
	CREATURE_TYPE_COUNT = 4
}
