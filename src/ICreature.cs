/// <summary>
/// Read-only creature data: byte GUID, creature ID, level and CREATURE_TYPE.
/// </summary>
public interface ICreature
{
    byte GUID { get; }
    int CreatureID { get; }
    int Level { get; }
    CREATURE_TYPE Type { get; }
}
