/// <summary>
/// Radar event kinds, where RADAR_SPECIAL_EVENT_NONE shares the zero value of INVALIDE, so the two
/// compare equal.
/// </summary>
public enum RADAR_SPECIAL_EVENT
{
    INVALIDE,
    DOUBLE_ALL,
    DOUBLE_RESOURCES,
    DOUBLE_CREATURES,
    COUNT,
    RADAR_SPECIAL_EVENT_NONE = INVALIDE
}
