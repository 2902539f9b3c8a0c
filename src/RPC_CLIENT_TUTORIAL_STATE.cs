/// <summary>
/// Client tutorial states, with only FINISHED between the INVALIDE and COUNT markers.
/// </summary>
public enum RPC_CLIENT_TUTORIAL_STATE
{
    INVALIDE,
    FINISHED,
    COUNT
}
