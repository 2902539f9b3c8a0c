/*
 * Experience reward card that sets its icon from the player-XP holder, keyed by type value, after
 * the base has handled the type change.
 */
using UnityEngine;

public class RewardExperienceView : RewardCurrencyView<RewardExperienceControl> 
{
    #region CALLBACKS
    #endregion //CALLBACKS

    #region OVERRIDES
    protected override void OnTypeValueChange(int oldValue, int newValue)
    {
        base.OnTypeValueChange(oldValue, newValue);
        
	    if (Icon != null)
	    {
		    // The sprite ID is the new type value.
		    Icon.texture = RewardsPage.Holders["shoprewardplayerxp.core"].GetSpriteWithID(newValue).texture;
		    Icon.SetNativeSize();
		    
		    Show();
	    }
    }
    #endregion //OVERRIDES
}
