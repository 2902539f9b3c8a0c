/*
 * Declares a callback that receives a deck id and a deck colour as integers.
 */
using UnityEngine;

public delegate void SelectDeckTutorial(int deckId, int deckColor);
