/*
 * Reward control for a portal. It supplies an uppercased name and description, both looked up from
 * localization keys built from the two-digit type value.
 */
using UnityEngine;

public class RewardPortalControl : RewardControl 
{
    #region CONSTURCUTORS
    public RewardPortalControl(RewardItem model) : base(model)
    {
    }
    #endregion //CONSTURCUTORS


    #region PROPERTIES
    public override string Name
    {
        get { return Localization.Get("Portal" + TypeValue.ToString("00")).ToUpper(); }
    }

    public string Description
    {
        // For example, a TypeValue of 2 reads "PortalDescription02".
        get { return Localization.Get("PortalDescription" + TypeValue.ToString("00")).ToUpper(); }
    }
	#endregion //PROPERTIES
}
