/// <summary>
/// Decides which shop scene lists an offer; each offer shows in exactly one scene.
/// </summary>
public enum VISIBLE_IN_SHOP_SCENE
{
    INVALIDE,
    TUTORIAL,                   // Offer visible in the Tutorial Shop Scene
    SPECIAL_OFFER,              // Offer visible in the Special Offer Shop Scene
    EVENT_OFFER,                // Offer visible in the Event-Offer Shop Scene
    TIER_BOOSTER,               // Offer visible in the Tier Booster Shop Scene
    HC_OFFER,                   // Offer visible in the Hard Currency Offer Shop Scene
    TRANSFER_BOOSTER,           // Offer visible in the Transfer Booster Shop Scene
    SC_BOOSTER,                 // Offer visible in the Soft Currency Booster Shop Scene
    BASIC_SC_BOOSTER,           // Offer visible in the Basic Soft Currency Booster Shop Scene
    /// <summary>
    /// Offers granted for watching an advert rather than bought.
    /// </summary>
    ADVERTISING_REWARD,
    /// <summary>
    /// COUNT must remain last so loops over scenes stay bounded.
    /// </summary>
    COUNT,
}
