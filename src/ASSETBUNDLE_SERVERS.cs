/// <summary>
/// Asset bundle server environments DEV to PUBLIC; zero is INVALIDE, COUNT is 5.
/// </summary>
public enum ASSETBUNDLE_SERVERS
{
	INVALIDE = 0,
	DEV = 1,
	TEST = 2,
	REVIEW = 3,
	PUBLIC = 4,
	COUNT = 5
}
