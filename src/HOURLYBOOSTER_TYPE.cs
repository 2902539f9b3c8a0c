/// <summary>
/// Hourly booster kinds: only NORMAL besides INVALIDE at zero; COUNT is 2.
/// </summary>
public enum HOURLYBOOSTER_TYPE
{
	INVALIDE = 0,
	NORMAL = 1,
	COUNT = 2
}
