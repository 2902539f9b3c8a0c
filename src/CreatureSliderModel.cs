/// <summary>
/// The champions the creature slider shows, in the order it shows them.
/// </summary>
public class CreatureSliderModel
{
    public ChampionModel[] Creatures { get; set; }
}
