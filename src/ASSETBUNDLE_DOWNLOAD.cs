/// <summary>
/// Asset bundle download categories; zero is INVALID and COUNT is 4.
/// </summary>
public enum ASSETBUNDLE_DOWNLOAD
{
	INVALID = 0,
	NORMAL = 1,
	DUE_TUTORIAL = 2,
	AFTER_TUTORIAL = 3,
	COUNT = 4
}
