/*
 * Shows a currency-cap reward. It follows the assigned control's EventSubTypeChanged: on each
 * change it loads the icon from the bundle named after the subtype and fills the description.
 * Refresh replays that handler with the current subtype, then tints every colorized text with the
 * control's color.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardSpecificCurrencyCapView : RewardView<RewardSpecificCurrencyCapControl>
{
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text[] _colorizedText; 

    protected Text DescriptionText
    {
        get { return _descriptionText; }
        set { _descriptionText = value; }
    }

    protected Text[] ColorizedText
    {
        get { return _colorizedText; }
        set { _colorizedText = value; }
    }

	void OnSubTypeChanged(int oldSubType, int newSubType)
	{
		if (Icon != null)
		{
            // The bundle name matches the one InitAssetBundles loads for
            // CAP_EXTENSION_SPECIFIC_CURRENCY, and the sprite is chosen by the model's typeValue.
            Icon.texture = RewardsPage.Holders["shoprewardspecificcurrencycap" + newSubType + ".core"].GetSpriteWithID(Control.Model.typeValue).texture;
            Icon.SetNativeSize();
            
           Show();
		}

        // The key comes from the model's subType rather than the newSubType argument. The first
        // {0} placeholder and any others become the count, so a count of 50 turns {0} into 50.
        string desc = Localization.Get("INFO_" + Control.Model.subType);
        desc = desc.Replace("{0}", Control.Model.count.ToString());
        DescriptionText.text = desc;
	}

	protected override void OnControlChanged (RewardSpecificCurrencyCapControl oldControl, RewardSpecificCurrencyCapControl newControl)
	{
		// Detaching the old control first stops a replaced control from still driving this view.
		if (oldControl != null)
		{
			oldControl.EventSubTypeChanged -= OnSubTypeChanged;
		}

		if (newControl != null)
		{
			newControl.EventSubTypeChanged += OnSubTypeChanged;
		}

		// The base call comes after the event wiring is done.
		base.OnControlChanged (oldControl, newControl);
	}

    public override void Refresh()
    {
        base.Refresh();
        OnSubTypeChanged(Control.SubType, Control.SubType);

        if (ColorizedText != null)
        {
            for (int i = 0; i < ColorizedText.Length; i++)
            {
                ColorizedText[i].color = Control.Color;
            }
        } 
    }


}
