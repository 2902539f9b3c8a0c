/*
 * Crafting kinds, resource or card, between the invalid and count markers.
 */
using UnityEngine;

public enum RPC_CRAFTING_TYPE
{
    CRAFTING_TYPE_INVALIDE,
    CRAFTING_TYPE_RESOURCE,
    CRAFTING_TYPE_CARD,
    CRAFTING_TYPE_COUNT
}
