/*
 * Serializable struct holding a locaKey string, an integer percentage and an icon sprite.
 */
using System;
using UnityEngine;

[Serializable]
public struct MinigameRewardData
{
    public string locaKey;
    public int percentage;
    public Sprite icon;
}
