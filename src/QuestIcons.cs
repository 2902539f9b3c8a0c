/*
 * Serializable structs pairing a quest mode, or a quest difficulty, with an icon sprite.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct QuestModeIcon
{
    public QUEST_MODE Mode;
    public Sprite Icon;
}

[System.Serializable]
public struct QuestComplexityIcon
{
    public QUEST_DIFFICULTY Complexity;
    public Sprite Icon;
}
