/// <summary>
/// Currency ids of RPC_DATA_PlayerCurrency. The colour tokens are 3 + SET_COLOR, so RED is 4 and
/// PURPLE is 9, as in SHOP_CURRENCY; CL_FOODTOKEN is the rainbow token that picks a portal colour.
/// </summary>
public enum CURRENCY_LIST
{
    CL_INVALIDE = 0,
    CL_SOFTCURRENCY = 1,
    CL_HARDCURRENCY = 2,
    CL_RED = 4,
    CL_GREEN = 5,
    CL_BLUE = 6,
    CL_YELLOW = 7,
    CL_ORANGE = 8,
    CL_PURPLE = 9,
    CL_FOODTOKEN = 10
}
