/*
 * Reward control for player experience. Its displayed total is the current XP plus the XP still
 * queued for display, truncated to int.
 */
using UnityEngine;

public class RewardExperienceControl : RewardCurrencyControl 
{
    #region CONSTURCUTORS
    public RewardExperienceControl(RewardItem model) : base(model)
    {
    }
    #endregion //CONSTURCUTORS
    
    #region PROPERTIES
    public override string Name
    {
        // The key uses two digits. For example, a TypeValue of 3 becomes "EXPERIENCE_HEADER_03".
        get { return Localization.Get("EXPERIENCE_HEADER_" + TypeValue.ToString("00")).ToUpper(); }
    }
    
    protected override int Currency
    {
        // Adding xpValueToDisplay counts XP that has been granted but not yet shown.
        get { return (int)(RPC_LS_ClientDatabaseInit.instance.playerData.mXP.mCurrentXP + XpManager.xpValueToDisplay); }
        set {  }
    }
    #endregion //PROPERTIES   
}
