/// <summary>
/// Target choices, NONE, PLAYER, ENEMY, BOTH or BOARD, with NONE at zero.
/// </summary>
public enum TARGET
{
    NONE,
    PLAYER,
    ENEMY,
    BOTH,
    BOARD
}
