/// <summary>
/// Same values as CREATURE_TYPE, but zero is named CREATURE_TYPE_NONE here.
/// </summary>
public enum CreatureType
{
	CREATURE_TYPE_NONE = 0,
	CREATURE_TYPE_MINION = 1,
	CREATURE_TYPE_MONSTER = 2,
	CREATURE_TYPE_CHAMPION = 3,
	CREATURE_TYPE_COUNT = 4
}
