/// <summary>
/// Champion status effects such as DOT, HOT and FREEZE; zero is INVALIDE, COUNT is 8.
/// </summary>
public enum CHAMPION_STATE
{
	INVALIDE = 0,
	INVULNERABLE = 1,
	DOT = 2,
	HOT = 3,
	FREEZE = 4,
	PROTECT = 5,
	REFLECT = 6,
	DOUBLE_DAMAGE = 7,
	COUNT = 8
}
