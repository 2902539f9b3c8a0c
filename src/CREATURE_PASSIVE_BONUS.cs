/// <summary>
/// Passive creature bonus, CREATURE_HP or ABILITY_DMG; zero is INVALIDE, COUNT is 3.
/// </summary>
public enum CREATURE_PASSIVE_BONUS
{
	INVALIDE = 0,
	CREATURE_HP = 1,
	ABILITY_DMG = 2,
	COUNT = 3
}
