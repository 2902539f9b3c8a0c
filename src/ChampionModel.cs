/// <summary>
/// One champion shown by the loading page's creature slider, named by its set color and tier.
/// </summary>
public class ChampionModel
{
    public SetColor Color { get; set; }
    public int Tier { get; set; }
}
