/*
 * Spline walker modes, Once, Loop or PingPong, with Once as the zero default.
 */
using UnityEngine;

public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
