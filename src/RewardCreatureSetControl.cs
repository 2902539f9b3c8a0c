/*
 * Wraps a creature-set reward item, building its localized header and info text from TypeValue
 * padded to two digits. It picks a tint once, at construction, from the color of that set id.
 */
using UnityEngine;

public class RewardCreatureSetControl : RewardControl
{
    private Color _color;

    public RewardCreatureSetControl(RewardItem model): base(model)
    {
        // The color enum returned for the set id is cast to int and used as the index into
        // ResourceColorTypes.
        Color = Utility.Instance.ResourceColorTypes[(int)RPC_LS_ClientDatabaseInit.instance.GetColorForSetId(TypeValue)];
    }

    public override string Name
    {
        // TypeValue 7 gives the key CREATURE_SET_HEADER_07, and the localized result is
        // upper-cased.
        get { return Localization.Get("CREATURE_SET_HEADER_" + TypeValue.ToString("00")).ToUpper(); }
    }

    public string Description
    {
        get { return Localization.Get("CREATURE_SET_INFO_" + TypeValue.ToString("00")); }
    }

    public Color Color
    {
        get { return _color; }
        set { _color = value; }
    }
}
