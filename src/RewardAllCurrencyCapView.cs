/*
 * Fills a general-cap reward card from its control. Whenever the control's subtype changes, the
 * card sets the icon from the cap holder, keyed by typeValue, and writes the localized description
 * with the count put in. OnControlChanged moves that event handler from the old control to the new
 * one. Refresh runs the same handler directly and then tints each colorized text with the
 * control's colour.
 */
using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------------------//
public class RewardAllCurrencyCapView : RewardView<RewardAllCurrencyCapControl> 
{
    #region MEMBERS
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text[] _colorizedText;
    #endregion //MEMBERS
    
    #region PROPERTIES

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

    #endregion
    
    #region CALLBACKS

    #endregion
    
    #region BASE CALLBACKS
    private void OnSubTypeChanged(int oldSubType, int newSubType)
    {
	    if (Icon != null)
	    {
		    // Uses typeValue rather than the subtype to pick the sprite, so the icon does not
		    // change between subtypes.
		    Icon.texture = RewardsPage.Holders["shoprewardallcurrencycap.core"].GetSpriteWithID(Control.Model.typeValue).texture;
		    Icon.SetNativeSize();
		    
		    Show();
	    }

        string description = Localization.Get("INFO_ALL");
            // Every "{0}" in the localized text becomes the reward count. For example, "Cap +{0}"
            // with a count of 250 becomes "Cap +250".
            description = description.Replace("{0}", Control.Model.count.ToString());

        // DescriptionText has no null check, so it must be assigned in the inspector.
        DescriptionText.text = description;
    }
    #endregion //BASE CALLBACKS

    #region OVERRIDES
    protected override void OnControlChanged(RewardAllCurrencyCapControl oldControl, RewardAllCurrencyCapControl newControl)
    {
        if (oldControl != null)
        {
            // Unhooking first keeps a replaced control from still updating this card.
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

        // Called directly so the card is filled at once instead of waiting for the next subtype
        // event.
        OnSubTypeChanged(Control.SubType, Control.SubType);

        if (ColorizedText != null)
        {
            for (int i = 0; i < ColorizedText.Length; i++)
            {
                ColorizedText[i].color = Control.Color;
            }
        }
    }
    #endregion //OVERRIDES
}
