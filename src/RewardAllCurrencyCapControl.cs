/*
 * Reward control for a raise of the general currency cap. Its displayed total is the player's
 * current general cap plus the reward count, and it carries a fixed white text colour.
 */
using UnityEngine;

public class RewardAllCurrencyCapControl : RewardCurrencyControl 
{
    private Color _color;
    
    #region CONSTRUCTOR
    public RewardAllCurrencyCapControl(RewardItem model) : base(model)
    {
        Color = Color.white;
    }
    #endregion //CONSTRUCTOR
    
    #region PROPERTIES
    public override string Name
    {
        // The key is built from the model's typeValue, so each cap reward type can have its own
        // header.
        get { return Localization.Get("ALL_CURRENCY_CAP_HEADER_" + Model.typeValue.ToString()).ToUpper(); }
    }

    public Color Color
    {
        get { return _color; }
        set { _color = value; }
    }

    protected override int Currency
    {
        // Yields the cap as it will be after the reward: a cap of 1000 with a count of 250 gives
        // 1250. The setter does nothing, so this value is always read live.
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.mGeneralCap + Model.count; }
        set { }
    }
    #endregion //PROPERTIES
}
