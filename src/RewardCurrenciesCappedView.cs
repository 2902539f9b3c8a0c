/*
 * Fills a capped currency reward card. The subtype handler loads the total icon and reward sprite,
 * shows the cap label, amount and progress bar only when a cap exists, and applies the colour.
 * OnTotalChanged and SetGain both clamp the shown total to the cap and set the bar fill and "full"
 * marker from the unclamped value. OnControlChanged moves the subtype handler between controls,
 * and Refresh runs it directly.
 */
using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------------------//
public class RewardCurrenciesCappedView : RewardCurrencyView<RewardCurrenciesCappedControl> 
{
    [SerializeField] private Image _progress = null;
    [SerializeField] private Text _maxLabel = null;
    [SerializeField] private Text _capAmountText = null;
    [SerializeField] private GameObject _fullText = null;
    
    #region CALLBACKS
    private void OnSubTypeChanged(int oldSubType, int newSubType)
    {
        if (CurrencyTotalIcon != null)
        {
            // The total icon arrives asynchronously and is assigned in the download callback.
            StartCoroutine(AssetBundleDownloader.GetObject<Sprite>("inventoryassets.core", "FL_inventory_icon_" + newSubType, (result) => CurrencyTotalIcon.texture = result.texture));
        }
        
	    if (Icon != null)
	    {
		    // The holder name includes the subtype and the sprite is picked by typeValue. For
		    // example, subtype 4 reads from "shoprewardcurrencies4.core".
		    Icon.texture = RewardsPage.Holders["shoprewardcurrencies" + newSubType + ".core"].GetSpriteWithID(Control.Model.typeValue).texture;
		    Icon.SetNativeSize();
		    
		    Show();
	    }

	    // A cap of 0 hides the max label, cap amount and progress bar.
	    bool isCapped = Control.Cap > 0;
	    _maxLabel.gameObject.SetActive(isCapped);
	    _capAmountText.gameObject.SetActive(isCapped);
	    _progress.gameObject.SetActive(isCapped);

	    if (_capAmountText != null)
	    {
		    _capAmountText.text = Control.Cap.ToString();
	    }

	    // The progress bar is tinted only for subtypes below 10.
	    if (_progress && Control.SubType < 10)
	    {
		    _progress.color = Control.Color;
	    }

	    // Colour handling goes through the SetColor override, which picks the tint from the
	    // subtype itself.
	    SetColor(Control.Color); //lets just use this method to set the color because all the conditions are the same. if they change, you can go back to writing another method
    }
    #endregion //CALLBACKS

    #region OVERRIDES
    protected override void OnControlChanged(RewardCurrenciesCappedControl oldControl, RewardCurrenciesCappedControl newControl)
    {
        if (oldControl != null)
        {
            oldControl.EventSubTypeChanged -= OnSubTypeChanged;
        }
        
        if (newControl != null)
        {
            newControl.EventSubTypeChanged += OnSubTypeChanged;
        }
        
        base.OnControlChanged(oldControl, newControl);
    }
    
	protected override void OnTotalChanged(int oldValue, int newValue)
	{
		if (Control.Cap == 0)
		{
			Total = newValue;
		}
		else
		{
			// With a cap of 500 and a new value of 650, the text shows 500 and the fill is clamped
			// to 1. A value of 250 gives a fill of 0.5.
			Total = Mathf.Min(newValue, Control.Cap);

			if (_progress && Control.SubType < 10)
			{
				_progress.fillAmount = Mathf.Clamp01((float) newValue/ Control.Cap);
			}
		}
		
		if (_fullText != null)
		{
			// "Full" shows once a real cap is reached or passed, meaning Cap > 0 and value >= Cap.
			_fullText.gameObject.SetActive(Control.Cap > 0 && !(newValue < Control.Cap));
		}
	}

	public override void SetColor(Color color)
	{
		// The colour argument is not used. Subtypes 4 to 9 take the control's colour and the rest
		// take the inherited Color member.
		base.SetColor(Control.SubType > 3 && Control.SubType < 10 ? Control.Color : Color);
	}

	public override void Refresh()
    {
        base.Refresh();

        OnSubTypeChanged(Control.SubType, Control.SubType);
    }

	protected override void SetGain(int total, int count)
	{
		// Applies the same cap rule as OnTotalChanged, using the total passed in.
		Total = Control.Cap == 0 ? total : Mathf.Min(total, Control.Cap);
		
    	if (_progress && Control.SubType < 10)
    	{
    		_progress.fillAmount = Mathf.Clamp01((float)total / Control.Cap);
    	}
    	
    	if (_fullText != null)
    	{
    		_fullText.gameObject.SetActive(Control.Cap > 0 && !(total < Control.Cap));
    	}
	}
	#endregion //OVERRIDES
}
