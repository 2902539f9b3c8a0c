/// <summary>
/// Duel menu stages from DECK_SELECTION to END_OF_MATCH, with NONE at zero.
/// </summary>
public enum DUEL_MENU_STATE
{
	NONE = 0,
	DECK_SELECTION = 1,
	MATCH_MAKING = 2,
	DUEL = 3,
	END_OF_MATCH = 4,
}
