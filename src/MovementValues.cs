/*
 * Serializable movement settings: an animation curve, a time value and a behaviour.
 */
using UnityEngine;

[System.Serializable]
public class MovementValues {
    public AnimationCurve movement;
    public float time;
    public MOVE_GUID_BEHAVIOUR movementBehaviour;
}
