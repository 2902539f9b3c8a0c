/// <summary>
/// Quest difficulty levels, where EASY through HARD hold the values 1 to 3.
/// </summary>
public enum QUEST_DIFFICULTY
{
    INVALID,
    EASY,
    MEDIUM,
    HARD,
    COUNT
}
