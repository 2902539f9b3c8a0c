/*
 * Two animation directions, where LEFT_TO_RIGHT is the zero default.
 */
using UnityEngine;

public enum MM_ANIMATION_DIRECTION
{
    LEFT_TO_RIGHT,
    RIGHT_TO_LEFT
}
