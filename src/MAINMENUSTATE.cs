/*
 * Enumerates main menu screens, with NONE as the zero default state.
 */
using UnityEngine;
using UnityEngine.UI;

public enum MAINMENUSTATE
{
    NONE,
    GAME,
    CRAFTING,
    SUPPORT,
    SHOP,
    GUILDS,
    REWARDS,
    PLAYER_DEX,
    DUEL,
    STORY,
    QUEST
}
