/// <summary>
/// Reasons a match ended, between INVALIDE at zero and COUNT at five.
/// </summary>
public enum MATCH_RESULT_DESCRIPTION
{
    INVALIDE,
    DEATH,
    BOARD_FINISHED,
    DISCONNECT,
    FORFEIT,
    COUNT
}
