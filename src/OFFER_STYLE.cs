/// <summary>
/// Offer colour styles, two real ones between the invalid and count markers.
/// </summary>
public enum OFFER_STYLE
{
    OFFER_STYLE_INVALIDE,
    OFFER_STYLE_BLACK_ON_ORANGE,
    OFFER_STYLE_PURPLE_ON_BLACK,
    OFFER_STYLE_COUNT
}
