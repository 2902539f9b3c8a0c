/// <summary>
/// Experience sources: INVALIDE = 0, CRAFTING = 1, FIGHTING = 2, EXPLORATION = 3, then COUNT = 4.
/// </summary>
public enum XP_CLIENT_SRC : int
{
    INVALIDE,
    CRAFTING,
    FIGHTING,
    EXPLORATION,
    COUNT,
}
