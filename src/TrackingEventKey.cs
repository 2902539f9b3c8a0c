// tracking event design: peform: type + '.' + subtype + ... = len(28)
public enum TrackingEventType : int
{
    /// <summary>
    /// Zero is reserved as INVALIDE so a default-initialised value never reads as a real event
    /// type; COUNT must stay last.
    /// </summary>
    INVALIDE = 0,
    TUTORIAL,
    COMBAT,
    CORE,
    CRAFTING,
    MINIGAME,
    SHOP,
    FAIL,
    COUNT,
}

/// <summary>
/// Subtypes are joined to a type as "type.subtype" per the header comment, so renaming a member
/// changes the key the analytics backend sees.
/// </summary>
public enum TrackingEventSubType : int
{
    INVALIDE = 0,
    TUTORIAL_INIT,
    TUTORIAL_SECOND_INIT,
    TUTORIAL_LOGIN,
    TUTORIAL_FACTIONS,
    TUTORIAL_SECOND_FACTIONS,
    TUTORIAL_REGISTER,
    TUTORIAL_PRIVACY,

    /// <summary>
    /// Values are implicit, so inserting a member shifts every later number; append new members
    /// just before COUNT.
    /// </summary>
    MATCH_START,
    MATCH_FINISHED,

    NEW_USER,
    SESSION_START,
    CRAFT_RESOURCE,
    CRAFT_CREATURE,
    PURCHASE_RM,                // PURCHASE_RM: real money
    PURCHASE_HC,                // PURCHASE_HC: hard currency
    PURCHASE_SC,                // PURCHASE_SC: soft currency
    PLAYBUTTON_PRESSED,
    MINIGAME_START,
    MINIGAME_FINISHED,
    MINIGAME_CANCELED,
    RADAR,

    MATCHMAKING_START,
    MATCHMAKING_CANCELED,
    PLAYER_FIRST_CHOICE,
    TUTORIAL_STEP,
    TUTORIAL_COMBAT,
    DAILY_LOGIN,
    XP,
    HOURLY_BOOSTER,
    CRAFT_CURRENCY,
    RADAR_MAPTILE_REQUEST,
    CRAFT_FUSION,

    GPS_PERMISSION_REQUESTED,
    GPS_PERMISSION_GRANTED,
    GPS_PERMISSION_DENIED,
    GPS_STATUS,
    GPS_ENABLED,
    PLAYERBEHAVIOUR,
    GPS,
    COUNT,
}

/// <summary>
/// Data keys pair with a value as "KEY.value", for example CRAFTING_AMOUNT.123.
/// </summary>
public enum TrackingEventDataKey : int
{
    INVALIDE    = 0,
    DUEL_ID,                // DUEL_ID.GUID (13)
    DUEL_P1,                // DUEL_P1.ID (12)
    DUEL_P2,
    DUEL_P1_RESULT,         // DUEL_P1_RESULT.WIN
    DUEL_P2_RESULT,
    DUEL_END_DESCRIPTION,   // DUEL_END_DESCRIPTION.SERVER_SENT_FINISH
    STARTER_DECK_ID,        // STARTER_DECK_ID.ID           
    RESOURCE_ID,            // RESOURCE_ID.LIFE
    CREATURE_ID,            // CREATURE_ID.BANDIT
    CRAFTING_AMOUNT,        // CRAFTING_AMOUNT.123
    DUEL_SET_ID_P1,
    DUEL_SET_ID_P2,
    MINIGAME_ID,
    MINIGAME_START_RESOURCES,
    MINIGAME_RESULT_RESOURCES,
    DEVICE_UUID, 
    SHOP_ITEM_NAME,
    SHOP_CURRENCY_TYPE,
    SHOP_CURRENCY_AMOUNT,
    PROVIDER,
    REASON,
    LONGITUDE,
    LATITUDE,
    DEVICE,
    REGISTER_DAY_INDEX,
    OFFER_ID,
    FIRST_CHOICE,
    TUTORIAL_STEP,
    TUTORIAL_COMBAT,
    TUTORIAL_COMBAT_TURN,
    DAY,
    XP_EARNED,
    XP_LEVELUP,
    BOOSTER_ID,
    CURRENCY_ID,
    MINIGAME_RESULT_CURRENCY,
    MAPTILES_REQUESTED,
    ELO_CHANGED_P1,
    ELO_CHANGED_P2,
    VALUE,
    REWARD_ID,
    DECK_POWER_P1,
    DECK_POWER_P2,
    ELO_P1,
    ELO_P2,
    DECK_CARDS_P1,
    DECK_CARDS_P2,
    GPS_STATUS,
    TIMESTAMP_START,
    TIMESTAMP_END,
    GOTOGAMEPAGE,
    GPS_TAP_FULL_EXPERIENCE,
    GPS_TAP_SETTINGS,
    GPS_SKIP_CAN_ASK_PERMISSION,
    GPS_SKIP_CAN_NOT_ASK_PERMISSION,
    FINAL_STATE_SEEN,
    RADAR_ENTERED_GPS_SENSOR_DISABLED,
    RADAR_ENTERED_GP_NO_PERMISSION,
    /// <summary>
    /// COUNT equals the number of real keys plus INVALIDE and can size arrays indexed by this enum.
    /// </summary>
    COUNT,
    TEDK_INVALID = INVALIDE,
}

/// <summary>
/// Reason a turn ended; ABILITY covers only client-side ends, buff effects are left to the server.
/// </summary>
public enum TurnEndType : int
{
    INVALIDE = 0,
    TIMEOUT,                // the turn time is over
    NO_ACTIONS_LEFT,        // there are no more actions available
    USER_SKIP,              // pressed spacebar or skip turn end button
    ABILITY,                // player used a client sided ability that triggers a end turn, debuffs/buffs will be covered by server
    COUNT,
}
