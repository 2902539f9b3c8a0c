/*
 * Reward control for an uncapped currency. Name and current amount are read by subtype, Tier is
 * the model's typeValue, and Color uses the same subtype-to-colour mapping as the capped control.
 */
using UnityEngine;

//-----------------------------------------------------------//
public class RewardCurrenciesControl : RewardCurrencyControl
{
    #region CONSTURCUTORS
    public RewardCurrenciesControl(RewardItem model) : base(model) 
    {
    }
    #endregion //CONSTURCUTORS

    #region PROPERTIES
    public override string Name
    {
        get { return Localization.Get("CURRENCY_NAME_" + Model.subType.ToString()).ToUpper(); }
    }

    protected override int Currency
    {
        // The amount is read live from the player's currency record. The setter does nothing.
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(Model.subType).mCurrent; }
        set {  }
    }

    public int Tier
    {
        // Exposes the model's typeValue unchanged as the tier.
        get { return Model.typeValue; }
    }

    public Color Color
    {
        // Subtypes 4 to 9 use table entries 1 to 6. For example, subtype 9 uses entry 6. All other
        // subtypes are white.
        get { return SubType > 3 && SubType < 10 ? Utility.Instance.ResourceColorTypes[(SubType - 3)] : Color.white; }
    }
    #endregion //PROPERTIES
}
