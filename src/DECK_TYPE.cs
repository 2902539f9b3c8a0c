/// <summary>
/// Deck kinds FIGHTLINGS or CUSTOM; zero is INVALIDE, COUNT is 3.
/// </summary>
public enum DECK_TYPE
{
	INVALIDE = 0,
	FIGHTLINGS = 1,
	CUSTOM = 2,
	COUNT = 3
}
