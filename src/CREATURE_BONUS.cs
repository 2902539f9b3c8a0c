/// <summary>
/// Creature bonus kinds OWN_HP and OWN_ABILITY_DAMAGE; zero is INVALIDE, COUNT is 3.
/// </summary>
public enum CREATURE_BONUS
{
	INVALIDE = 0,
	OWN_HP = 1,
	OWN_ABILITY_DAMAGE = 2,
	COUNT = 3
}
