/// <summary>
/// Side on which an arrow sits, with ARROW_LOCATION_NONE at zero.
/// </summary>
public enum ARROW_LOCATION
{
	ARROW_LOCATION_NONE = 0,
	ARROW_LOCATION_TOP = 1,
	ARROW_LOCATION_BOTTOM = 2,
	ARROW_LOCATION_LEFT = 3,
	ARROW_LOCATION_RIGHT = 4
}
