/*
 * Reward control for a currency that can have a cap. Name, current amount and cap are all read
 * live from the player's currency record for the model's subtype. Colour maps subtypes 4 to 9 onto
 * the shared resource colour table and uses white for all others.
 */
using UnityEngine;

//-----------------------------------------------------------//
public class RewardCurrenciesCappedControl : RewardCurrencyControl 
{
    private RPC_DATA_Currency _currencyData = null;

    #region CONSTRUCTOR
    public RewardCurrenciesCappedControl(RewardItem model) : base(model) 
    {
        // The currency record is captured once here.
        _currencyData = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(model.subType);
    }
    #endregion //CONSTRUCTOR
    
    #region PROPERTIES
    public override string Name
    {
        get { return Localization.Get("CURRENCY_NAME_" + Model.subType.ToString()).ToUpper(); }
    }

    protected override int Currency
    {
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(Model.subType).mCurrent; }
        // The setter does nothing, so the value always comes from player data.
        set {  }
    }

    public Color Color
    {
        // Subtypes 4 to 9 map to table entries 1 to 6. For example, subtype 5 uses entry 2.
        get { return SubType > 3 && SubType < 10 ? Utility.Instance.ResourceColorTypes[(SubType - 3)] : Color.white; }
    }
    
    public int Cap
    {
        // A cap of 0 is treated by the view as "no cap".
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(Model.subType).mCapedAt; }
    }
    #endregion //PROPERTIES
}
