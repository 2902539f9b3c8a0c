/// <summary>
/// Read-only creature controller data: colour, tier, CreatureTypes kind and string identifier.
/// </summary>
public interface ICreatureController
{
    SetColor Color { get; }
    int Tier { get; }
    CreatureTypes Type { get; }
    string Identifier { get; }
}
