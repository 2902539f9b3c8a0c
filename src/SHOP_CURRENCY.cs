/// <summary>
/// Shop currencies: SOFT is 1, HARD 2 and REAL_MONEY 3, the colour currencies RED to PURPLE take 4
/// to 9, and COUNT is 10.
/// </summary>
public enum SHOP_CURRENCY
{
    SHOP_CURRENCY_INVALIDE,
    SHOP_CURRENCY_SOFT,
    SHOP_CURRENCY_HARD,
    SHOP_CURRENCY_REAL_MONEY,
    SHOP_CURRENCY_RED,
    SHOP_CURRENCY_GREEN,
    SHOP_CURRENCY_BLUE,
    SHOP_CURRENCY_YELLOW,
    SHOP_CURRENCY_ORANGE,
    SHOP_CURRENCY_PURPLE,
    SHOP_CURRENCY_COUNT
}
