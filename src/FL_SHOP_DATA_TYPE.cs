/// <summary>
/// Shop data sources; SHOP_DATA_RESOURCE aliases INVALIDE at zero, and COUNT is 6.
/// </summary>
public enum FL_SHOP_DATA_TYPE
{
	INVALIDE = 0,
	TUTORIAL = 1,
	LIVE = 2,
	INBOX = 3,
	HOURLYBOOSTER = 4,
	UNITY_ADDS = 5,
	COUNT = 6,
	SHOP_DATA_RESOURCE = INVALIDE
}
