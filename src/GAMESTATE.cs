/// <summary>
/// Game states numbered 0 to 6; INITIALIZING is zero, so it is the default.
/// </summary>
public enum GAMESTATE
{
	INITIALIZING = 0,
	VERSIONCHECK = 1,
	ASSETBUNDLECHECK = 2,
	LOGINCHECK = 3,
	LOGIN = 4,
	REGISTER = 5,
	MAINMENU = 6
}
