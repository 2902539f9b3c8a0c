/// <summary>
/// Asset bundle purpose: CORE, TUTORIAL or MANIFEST; zero is INVALIDE, COUNT is 4.
/// </summary>
public enum ASSETBUNDLE_USED_FOR
{
	INVALIDE = 0,
	CORE = 1,
	TUTORIAL = 2,
	MANIFEST = 3,
	COUNT = 4
}
