/// <summary>
/// The board slots a minion moves between, as Minion.MoveGUIDFinished names them; the values are
/// the slot GUIDs (FIELD_ELEMENTS) that CreatureManager gives the slots. A move to Gravedead puts
/// the minion to sleep (back to the deck), from SleepSlot to Gravedead revives it, and a move to
/// SleepSlot (the graveyard) destroys it, as DuelMoveGUIDManager plays the same moves.
/// </summary>
public enum MinionGUID
{
    Gravedead1 = (int)FIELD_ELEMENTS.DECK_P1,
    Gravedead2 = (int)FIELD_ELEMENTS.DECK_P2,
    Hand1Right = (int)FIELD_ELEMENTS.HAND_P1,
    Hand2Left = (int)FIELD_ELEMENTS.HAND_P2,
    SleepSlot1 = (int)FIELD_ELEMENTS.GRAVEYARD_P1,
    SleepSlot2 = (int)FIELD_ELEMENTS.GRAVEYARD_P2,
    /// <summary>
    /// The board, where a played minion is revealed to both players.
    /// </summary>
    Hand1Left = (int)FIELD_ELEMENTS.FIELD
}
