/*
 * Portal reward card. On a type change it only shows the card when an icon exists. Refresh writes
 * the control's description and tints every colorized text with the colour set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------------------//
public class RewardPortalView : RewardView<RewardPortalControl> 
{
    #region MEMBERS
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text[] _colorizedText;
    [SerializeField] private Color _color;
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

    protected Color Color
    {
        get { return _color; }
        set { _color = value; }
    }
    #endregion

    #region CALLBACKS
    protected override void OnTypeValueChange(int oldValue, int newValue)
    {
        base.OnTypeValueChange(oldValue, newValue);

        if (Icon != null)
		{
			// No sprite is loaded here. The icon keeps whatever texture it already has.
			Show();
		}
	}
    
    private void OnDescriptionChanged(string oldDescription, string newDescription)
    {
        // DescriptionText has no null check, so it must be assigned in the inspector.
        DescriptionText.text = newDescription;
    }

    public override void Refresh()
    {
        base.Refresh();

        // The same string is passed as old and new. The handler reads only the new one.
        OnDescriptionChanged(Control.Description, Control.Description);

        if (ColorizedText != null)
        {
            for (int i = 0; i < ColorizedText.Length; i++)
            {
                // Uses this view's inspector colour rather than a value from the control.
                ColorizedText[i].color = Color;
            }
        }
    }
    #endregion //CALLBACKS
}
