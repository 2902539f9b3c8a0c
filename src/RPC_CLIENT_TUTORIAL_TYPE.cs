/// <summary>
/// Client tutorial kinds, with only COMBAT between the INVALIDE and COUNT markers.
/// </summary>
public enum RPC_CLIENT_TUTORIAL_TYPE
{
    INVALIDE,
    COMBAT,
    COUNT
}
