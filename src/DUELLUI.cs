/// <summary>
/// Duel UI parts as bit flags combined by OR; UI_ALL, 32767, sets all fifteen bits, and CHAMPION
/// and MINION are aliases.
/// </summary>
public enum DUELLUI
{
	NONE = 0,
	MONSTER = 1,
	MINIONS = 2,
	CHAMPIONS = 4,
	PLAYERUI = 8,
	ENEMYUI = 16,
	BACKGROUND = 32,
	BUTTONS = 64,
	DECKS = 128,
	CHAMPION = CHAMPIONS,
	MINION = MINIONS,
	MIDDLEDUELAREA = 256,
	Moves = 512,
	BoardConfrimation = 1024,
	RESOURCES = 2048,
	BACK_BUTTON = 4096,
	SETTINGS_BUTTON = 8192,
	DEFEAT = 16384,
	UI_ALL = 32767
}
