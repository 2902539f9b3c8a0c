/// <summary>
/// Movement behaviours, with only STRAIGHT between the INVALIDE and COUNT markers.
/// </summary>
public enum MOVE_GUID_BEHAVIOUR
{
    INVALIDE,
    STRAIGHT,
    COUNT
}
