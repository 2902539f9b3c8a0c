/// <summary>
/// Game menu screens, NONE at zero, with COMBAT_TUTORIAL last at 6.
/// </summary>
public enum GAMEMENUSTATE
{
	NONE = 0,
	LANDINGPAGE = 1,
	RADAR = 2,
	PORTAL = 3,
	SCANNER = 4,
	DUEL = 5,
	COMBAT_TUTORIAL = 6
}
