/// <summary>
/// Friend list action kinds, with four real ones between the INVALIDE and COUNT markers.
/// </summary>
public enum RPC_FRIENDLIST_ACTION_TYPE
{
    INVALIDE,
    ADD,
    REMOVE,
    SEND_GIFT,
    UPDATE,
    COUNT
}
