/// <summary>
/// Combat leaderboard reward skin levels 1 to 12; zero is INVALIDE, COUNT is 13.
/// </summary>
public enum LEADERBOARD_REWARD_SKIN_COMBAT
{
	INVALIDE = 0,
	LEVEL_1 = 1,
	LEVEL_2 = 2,
	LEVEL_3 = 3,
	LEVEL_4 = 4,
	LEVEL_5 = 5,
	LEVEL_6 = 6,
	LEVEL_7 = 7,
	LEVEL_8 = 8,
	LEVEL_9 = 9,
	LEVEL_10 = 10,
	LEVEL_11 = 11,
	LEVEL_12 = 12,
	COUNT = 13
}
