/*
 * Enumerates which main menu button, if any, glows, with NONE as zero.
 */
using UnityEngine;

public enum MAINMENUBUTTONGLOW
{
    NONE,
    BAZAR,
    RADAR,
    LAB,
    FIGHT
}
