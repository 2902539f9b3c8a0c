/// <summary>
/// Creature state stat, HP or DMG; zero is INVALIDE, COUNT is 3.
/// </summary>
public enum CREATURE_STATE
{
	INVALIDE = 0,
	HP = 1,
	DMG = 2,
	COUNT = 3
}
