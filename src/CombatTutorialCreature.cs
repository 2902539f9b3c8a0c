using UnityEngine;

/// <summary>
/// Base of the combat tutorial's champion, minion and monster cards: the tutorial creature data the
/// card shows, and the graphic that is moved for it.
/// </summary>
public abstract class CombatTutorialCreature : MonoBehaviour
{
    public CreatureData data;

    public abstract GameObject visualization { get; }
}
