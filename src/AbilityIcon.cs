/// <summary>
/// Ability icon kinds from MORE_MINIONS to NO_MONSTERS; zero is INVALIDE, COUNT is 8.
/// </summary>
public enum AbilityIcon
{
	INVALIDE = 0,
	MORE_MINIONS = 1,
	MORE_MONSTER = 2,
	POISON_DAMAGE_OVER_TIME = 3,
	REGENERATION_HEAL_OVER_TIME = 4,
	DAMAGE_BUFF = 5,
	NO_MINIONS = 6,
	NO_MONSTERS = 7,
	COUNT = 8
}
