/// <summary>
/// Inbox item kinds from TEXT to FRIENDLIST_GIFT; zero is INVALIDE, COUNT is 7.
/// </summary>
public enum INBOX_ITEM_TYPE
{
	INVALIDE = 0,
	TEXT = 1,
	REWARD = 2,
	DAILY_LOGIN_TUTORIAL = 3,
	LEADERBOARD_COMBAT_REWARD = 4,
	CLIENT_CONFIG_CHANGE = 5,
	FRIENDLIST_GIFT = 6,
	COUNT = 7
}
