/// <summary>
/// Two-value lock status, where LOCKED is the zero default.
/// </summary>
public enum LOCKSTATE
{
    LOCKED,
    UNLOCKED
}
