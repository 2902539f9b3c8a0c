/// <summary>
/// Board visibility states for a monster, between the INVALIDE and COUNT markers.
/// </summary>
public enum MONSTER_BOARD_STATE
{
    INVALIDE,
    HIDDEN,
    VISIBLE,
    WAS_VISIBLE,
    TMP_VISIBLE,
    COUNT
}
