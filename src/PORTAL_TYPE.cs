/// <summary>
/// Portal kinds ONE through FIVE hold the values 1 to 5, matching their names.
/// </summary>
public enum PORTAL_TYPE
{
    INVALIDE,
    ONE,
    TWO,
    THREE,
    FOUR,
    FIVE,
    COUNT
}
