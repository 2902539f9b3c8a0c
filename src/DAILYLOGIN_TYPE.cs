/// <summary>
/// Daily login kinds TUTORIAL and NORMAL; zero is INVALIDE, COUNT is 3.
/// </summary>
public enum DAILYLOGIN_TYPE
{
	INVALIDE = 0,
	TUTORIAL = 1,
	NORMAL = 2,
	COUNT = 3
}
