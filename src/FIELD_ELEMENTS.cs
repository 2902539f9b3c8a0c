/// <summary>
/// Card zones for each player; BATTLEGROUND is an alias of FIELD, value 7.
/// </summary>
public enum FIELD_ELEMENTS
{
	INVALIDE = 0,
	DECK_P1 = 1,
	DECK_P2 = 2,
	HAND_P1 = 3,
	HAND_P2 = 4,
	GRAVEYARD_P1 = 5,
	GRAVEYARD_P2 = 6,
	FIELD = 7,
	ACTIVATION_P1 = 8,
	ACTIVATION_P2 = 9,
	BATTLEGROUND = FIELD
}
