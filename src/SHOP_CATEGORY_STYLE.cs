/// <summary>
/// Shop category styles, stripe or box, between the invalid and count markers.
/// </summary>
public enum SHOP_CATEGORY_STYLE
{
    INVALIDE,
    STRIPE,
    BOX,
    COUNT
}
