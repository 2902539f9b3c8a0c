/// <summary>
/// Possible match outcomes, with INVALIDE at zero and COUNT at five.
/// </summary>
public enum MATCH_RESULT
{
    INVALIDE,
    WIN,
    LOSE,
    DRAW,
    SURRENDER,
    COUNT
}
