/// <summary>
/// Portal resource kinds, light or spirit, between the invalid and count markers.
/// </summary>
public enum PORTAL_RESOURCE_TYPE
{
    PORTAL_RESOURCE_TYPE_INVALIDE,
    PORTAL_RESOURCE_TYPE_LIGHT,
    PORTAL_RESOURCE_TYPE_SPIRIT,
    PORTAL_RESOURCE_TYPE_COUNT
}
