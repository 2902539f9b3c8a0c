/// <summary>
/// Per-level global creature upgrade stat, HP or DMG; zero is INVALIDE, COUNT is 3.
/// </summary>
public enum CREATURE_GLOBALUPGRADE_PER_LEVEL
{
	INVALIDE = 0,
	HP = 1,
	DMG = 2,
	COUNT = 3
}
