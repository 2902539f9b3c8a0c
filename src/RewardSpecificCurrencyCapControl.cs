/*
 * Control for a reward that raises the cap of one currency. The header key and tint come from the
 * subtype. Currency reports the player's present cap for that currency plus the reward count, and
 * writes to it are ignored.
 */
using UnityEngine;

public class RewardSpecificCurrencyCapControl : RewardCurrencyControl
{
    private Color _color;

    public RewardSpecificCurrencyCapControl(RewardItem model): base(model)
    {
        // The subtype is offset by 3 to index the color table, so subtype 4 takes entry 1, the
        // same offset RewardsPage uses when mapping subtypes to SET_COLOR.
        Color = Utility.Instance.ResourceColorTypes[SubType - 3];
    }

    public override string Name
    {
        get { return Localization.Get("SPECIFIC_CURRENCY_CAP_HEADER_" + Model.subType).ToUpper(); }
    }

    public Color Color
    {
        get { return _color; }
        set { _color = value; }
    }

    protected override int Currency
    {
        // A current cap of 500 and a count of 100 give 600.
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(Model.subType).mCapedAt + Model.count; }
        set { }
    }
}
