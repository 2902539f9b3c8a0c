/*
 * Serializable pair of a leaderboard highlight value and a Unity Sprite.
 */
using UnityEngine;

[System.Serializable]
public struct Crown
{
    public LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT type;
    public Sprite sprite;
}
