/*
 * Declares a parameterless finish callback, popup positions and the POPUPTRIGGER event kinds, NONE
 * being zero.
 */
using UnityEngine;

public delegate void OnFinish();

public enum Position { Middle, Bottom, Bottom02 }

public enum POPUPTRIGGER
{
    NONE,
    ONPAGESTART,
    ONSECONDPAGESTART,
    ONFIFTHPAGESTART,
    ENOUGHSCFORBOOSTER,
    MINIGAME_FINISHED,
    FIRST_TIME_FUSION
}
