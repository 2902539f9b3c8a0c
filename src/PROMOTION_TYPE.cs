/// <summary>
/// Promotion types, with four real values between the invalid and count markers.
/// </summary>
public enum PROMOTION_TYPE
{
    PROMOTION_TYPE_INVALIDE,
    PROMOTION_TYPE_NORMAL,
    PROMOTION_TYPE_BEST,
    PROMOTION_TYPE_FAVORITE,
    PROMOTION_TYPE_SALE,
    PROMOTION_TYPE_COUNT
}
