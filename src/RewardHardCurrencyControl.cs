/*
 * Reward control for hard currency. It takes the header name from the type value and the current
 * amount from the player's currency record for the subtype.
 */
using UnityEngine;

public class RewardHardCurrencyControl : RewardCurrencyControl
{
    #region CONSTURCUTORS
    public RewardHardCurrencyControl(RewardItem model) : base(model)
    {
    }
    #endregion //CONSTURCUTORS

    #region PROPERTIES
    public override string Name
    {
        // The key uses two digits. For example, a TypeValue of 7 becomes
        // "HARD_CURRENCY_HEADER_07".
        get { return Localization.Get("HARD_CURRENCY_HEADER_" + TypeValue.ToString("00")).ToUpper(); }
    }
    
    protected override int Currency
    {
        // The amount is read live by subtype. The setter does nothing.
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(Model.subType).mCurrent; }
        set {  }
    }
    #endregion //PROPERTIES
}
