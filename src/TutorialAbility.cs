/*
 * Serializable ability entry holding an ability type, a target order, a target and an unsigned
 * value.
 */
using UnityEngine;

[System.Serializable]
public struct TutorialAbility
{
    public AbilityType abilityType;
    public ABILITY_TARGET_ORDER order;
    public TARGET target;
    public uint value;
}
