/// <summary>
/// Client response kinds ACTIVATE, SELECT and SELECT_PARTIAL; zero is INVALIDE, COUNT is 4.
/// </summary>
public enum CLIENT_RESPONSE_TYPE
{
	INVALIDE = 0,
	ACTIVATE = 1,
	SELECT = 2,
	SELECT_PARTIAL = 3,
	COUNT = 4
}
