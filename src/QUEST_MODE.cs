/// <summary>
/// Quest modes, with four real values between INVALID at zero and COUNT.
/// </summary>
public enum QUEST_MODE
{
    INVALID,
    EXPLORE,
    CRAFT,
    FIGHT,
    FUN,
    COUNT
}
