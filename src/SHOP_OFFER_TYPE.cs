/// <summary>
/// Shop offer kinds, with four real values between the invalid and count markers.
/// </summary>
public enum SHOP_OFFER_TYPE
{
    SHOP_OFFER_TYPE_INVALIDE,
    SHOP_OFFER_TYPE_BOOSTER,
    SHOP_OFFER_TYPE_PACKAGE,
    SHOP_OFFER_TYPE_SPECIAL,
    SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE,
    SHOP_OFFER_TYPE_COUNT
}
