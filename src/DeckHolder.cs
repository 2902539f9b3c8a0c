using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the deck slots of one row on the deck customisation page, set in the inspector.
/// </summary>
public class DeckHolder : MonoBehaviour
{
    public List<Deck> decks = new List<Deck>();
}
