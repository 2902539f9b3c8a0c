/// <summary>
/// Each value except NONE is a distinct bit and can be ORed together: MINIONS | CHAMPIONS = 6.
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
	DECKS = 128
}
