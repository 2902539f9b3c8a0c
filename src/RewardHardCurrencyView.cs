/*
 * Hard currency reward card. Both the type-value and subtype handlers set the icon from the same
 * hard currency holder, one keyed by type value and the other by subtype. OnControlChanged moves
 * the subtype handler to the new control. Refresh ends by calling the subtype handler, so after a
 * refresh the icon is the subtype-keyed sprite.
 */
using UnityEngine;

public class RewardHardCurrencyView : RewardCurrencyView<RewardHardCurrencyControl> 
{
    #region CALLBACKS
    #endregion //CALLBACKS

    #region OVERRIDES
    protected override void OnTypeValueChange(int oldValue, int newValue)
    {
        base.OnTypeValueChange(oldValue, newValue);
        
	    if (Icon != null)
	    {
		    // The sprite is keyed by type value here. The subtype handler below overwrites it with
		    // the subtype-keyed sprite.
		    Icon.texture = RewardsPage.Holders["shoprewardhardcurrency.core"].GetSpriteWithID(newValue).texture;
		    Icon.SetNativeSize();
		    
		    Show();
	    }
    }

    private void OnSubTypeChanged(int oldSubType, int newSubType)
    {
	    if (Icon != null)
	    {
		    Icon.texture = RewardsPage.Holders["shoprewardhardcurrency.core"].GetSpriteWithID(newSubType).texture; //the currency type is the subtype, not the typevalue
		    Icon.SetNativeSize();
		    
		    Show();
	    }
    }
    
    protected override void OnControlChanged(RewardHardCurrencyControl oldControl, RewardHardCurrencyControl newControl)
    {
        if (oldControl != null)
        {
            // Unhooking first stops a replaced control from still changing this icon.
            oldControl.EventSubTypeChanged -= OnSubTypeChanged;
        }
        
        if (newControl != null)
        {
            newControl.EventSubTypeChanged += OnSubTypeChanged;
        }
        
        base.OnControlChanged(oldControl, newControl);
    }

    public override void Refresh()
    {
        base.Refresh();

        // Runs after base.Refresh, so this is the last icon set during a refresh.
        OnSubTypeChanged(Control.SubType, Control.SubType);
    }
    #endregion //OVERRIDES
}
