/// <summary>
/// Background colours NORMAL, YELLOW, RED and GREEN; zero is INVALIDE, COUNT is 5.
/// </summary>
public enum BACKGROUND_COLOR
{
	INVALIDE = 0,
	NORMAL = 1,
	YELLOW = 2,
	RED = 3,
	GREEN = 4,
	COUNT = 5
}
