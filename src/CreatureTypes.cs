/// <summary>
/// Creature kinds that start at -1 for Invalid, so Minion is zero and the default.
/// </summary>
public enum CreatureTypes
{
    Invalid = -1,
    Minion = 0,
    Fightling = 1,
    Champion = 2
}
