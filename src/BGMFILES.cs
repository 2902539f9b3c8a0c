/// <summary>
/// Background music tracks; NONE sits at 4, between SPLASHSCREEN and DUELTHEME.
/// </summary>
public enum BGMFILES
{
	MAINTHEME = 0,
	MINIGAME = 1,
	MINIGAMERESULT = 2,
	SPLASHSCREEN = 3,
	NONE = 4,
	DUELTHEME = 5,
	MATCHMAKINGTHEME = 6,
	ENDOFMATCHTHEME = 7
}
