/// <summary>
/// Walks through the slider model's champions; after the last one it starts again at the first.
/// </summary>
public class CreatureSliderController
{
    private CreatureSliderModel _model;
    private int _index;

    public CreatureSliderController(CreatureSliderModel model)
    {
        _model = model;
    }

    public ChampionModel Current
    {
        get { return _model.Creatures[_index]; }
    }

    public void Next()
    {
        _index = (_index + 1) % _model.Creatures.Length;
    }
}
