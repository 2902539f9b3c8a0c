/// <summary>
/// Combat leaderboard top-three highlight; HIGHTLIGHT_NONE aliases INVALIDE at zero, and COUNT is
/// 4.
/// </summary>
public enum LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT
{
	INVALIDE = 0,
	FIRST = 1,
	SECOND = 2,
	THIRD = 3,
	COUNT = 4,
	HIGHTLIGHT_NONE = INVALIDE
}
