/// <summary>
/// Version states run from INVALIDE = 0 to TEXT = 4, and COUNT = 5 follows the last one.
/// </summary>
public enum VERSION_STATUS : int
{
    INVALIDE,
    ACTIVE,
    MAINTENANCE,
    UPDATE_NEEDED,
    TEXT,
    COUNT,
}
