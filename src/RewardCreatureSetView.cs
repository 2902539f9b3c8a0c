/*
 * Shows a creature-set reward. When the type value changes, it resolves the champion for the new
 * value and passes that creature's tier level to the base handler instead of the raw value. It
 * then sets the icon from the preloaded creature-set sprite holder, using the raw id. Refresh
 * writes the control's description into the description text and tints every colorized text with
 * the control's color.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardCreatureSetView : RewardView<RewardCreatureSetControl>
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

	protected override void OnTypeValueChange (int oldValue, int newValue)
	{
        var champion = RPC_LS_ClientDatabaseInit.instance.getChampion(newValue);
        int tierLevel = RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(champion.id).Value;

	    // The base receives the tier level, while the raw newValue is still what picks the sprite
	    // below.
	    base.OnTypeValueChange(oldValue, tierLevel);

		if (Icon != null)
		{
            // The holder must already be in RewardsPage.Holders, which InitAssetBundles fills for
            // CREATURE_SET rewards.
            Icon.texture = RewardsPage.Holders["shoprewardcreatureset.core"].GetSpriteWithID(newValue).texture;
            Icon.SetNativeSize(); 
            
           Show();
		}

	}

    void OnDescriptionChanged(string oldDescription, string newDescription)
    {
        DescriptionText.text = newDescription;
    }

    public override void Refresh()
    {
        base.Refresh();
        // The same description is passed as old and new, so this just pushes the current text.
        OnDescriptionChanged(Control.Description, Control.Description);

        if (ColorizedText != null)
        {
            for (int i = 0; i < ColorizedText.Length; i++)
            {
                ColorizedText[i].color = Control.Color;
            }
        } 
    }
}
