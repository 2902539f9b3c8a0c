/// <summary>
/// Asset bundle platform: PC, Android, iOS or Mac; zero is invalid.
/// </summary>
public enum ASSETBUNDLE_TYPE
{
	ASSETBUNDLE_TYPE_INVALIDE = 0,
	ASSETBUNDLE_TYPE_PC = 1,
	ASSETBUNDLE_TYPE_ANDROID = 2,
	ASSETBUNDLE_TYPE_IOS = 3,
	ASSETBUNDLE_TYPE_MAC = 4
}
