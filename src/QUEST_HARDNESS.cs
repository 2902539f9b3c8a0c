/// <summary>
/// Quest hardness levels, numbered like QUEST_DIFFICULTY: EASY 1, MEDIUM 2, HARD 3.
/// </summary>
public enum QUEST_HARDNESS
{
    INVALIDE,
    EASY,
    MEDIUM,
    HARD,
    COUNT
}
