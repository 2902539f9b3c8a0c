/// <summary>
/// Offer runtimes, permanent or limited, between the invalid and count markers.
/// </summary>
public enum OFFER_RUNTIME_TYPE
{
    OFFER_RUNTIME_TYPE_INVALIDE,
    OFFER_RUNTIME_TYPE_PERMANENT,
    OFFER_RUNTIME_TYPE_LIMITED,
    OFFER_RUNTIME_TYPE_COUNT
}
