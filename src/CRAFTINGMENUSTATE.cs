/// <summary>
/// Crafting menu pages and steps, with NONE at zero as the default.
/// </summary>
public enum CRAFTINGMENUSTATE
{
	NONE = 0,
	LANDINGPAGE = 1,
	CRAFTRESOURCEPAGE = 2,
	CRAFTCREATUREPAGE = 3,
	CRAFTRESOURCES = 4,
	CRAFTCREATURES = 5
}
