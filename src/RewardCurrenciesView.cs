/*
 * Fills an uncapped currency reward card. The subtype handler downloads the total icon, sets the
 * reward sprite from the holder for that subtype, shows the card, and applies the subtype colour.
 * OnControlChanged moves that handler to the new control, and Refresh calls it directly so the
 * card is complete without waiting for an event.
 */
using UnityEngine;

//-----------------------------------------------------------//
public class RewardCurrenciesView : RewardCurrencyView<RewardCurrenciesControl> 
{
    #region CALLBACKS
    private void OnSubTypeChanged(int oldSubType, int newSubType)
    {
        if (CurrencyTotalIcon != null)
        {
            // The icon name is built from the subtype. It is assigned only when the download
            // completes.
            StartCoroutine(AssetBundleDownloader.GetObject<Sprite>("currencies.core", "FL_craft_btn_currency_" + newSubType, (result) => CurrencyTotalIcon.texture = result.texture));
        }
        
	    if (Icon != null)
	    {
		    // typeValue picks the sprite within the holder for this subtype.
		    Icon.texture = RewardsPage.Holders["shoprewardcurrencies" + newSubType + ".core"].GetSpriteWithID(Control.Model.typeValue).texture;
		    Icon.SetNativeSize();
		    
		    Show();
	    }

	    SetColor(Control.Color); //lets just use this method to set the color because all the conditions are the same. if they change, you can go back to writing another method
    }
    #endregion //CALLBACKS

    #region OVERRIDES
    public override void SetColor(Color color)
	{
		// The argument is not used. The tint depends only on the subtype, as in the capped view.
		base.SetColor(Control.SubType > 3 && Control.SubType < 10 ? Control.Color : Color);
	}
    
    protected override void OnControlChanged(RewardCurrenciesControl oldControl, RewardCurrenciesControl newControl)
    {
        if (oldControl != null)
        {
            // Unhooking first stops a replaced control from still driving this card.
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

        OnSubTypeChanged(Control.SubType, Control.SubType);
    }
    #endregion //OVERRIDES
}
