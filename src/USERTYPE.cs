/// <summary>
/// User roles, numbered by declaration order from NONE = 0 up to DEVELOPER = 6.
/// </summary>
public enum USERTYPE : int
{
    NONE,
    GUEST,
    USER,
    TESTER,
    DESIGNER,
    ADMIN,
    DEVELOPER,
}
