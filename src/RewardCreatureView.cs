/*
 * Fills a creature reward card and animates its fusion progress bar. Refresh pushes each control
 * value through the matching handler: name, subtitle, recipe, colour, both ability lines, fusion
 * values, and first-time minions. The Total setter is the single place that redraws the bar, its
 * text, background and fusable marker. The add-reward hooks animate Total from the current
 * duplicates up to the gained amount along CountCurve, or jump straight to the final value when
 * stopped. When the card is hidden, it grants first-craft XP and drops this creature's first-time
 * entry from the shared list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RewardCreatureView : RewardView<RewardCreatureControl> 
{
	[SerializeField] private AnimationCurve _countCurve = null;
	[SerializeField] private float _countDuration       = 1.0f;
	
	public Text Subtitle;
	public Text[] ColorizedText;
	public Image ColorizedImage;
	public CreaturesAvailable FusionView;
	public RawImage CreatureIcon;
	public Text[] AbilityText;
	[SerializeField] private Text CreatureLevelText;
	[SerializeField] private Text FusionProgressBarText;
	[SerializeField] private Image FusionProgressBar;
	[SerializeField] private GameObject FusionProgressBarBackground;
	[SerializeField] private Image FusableImage;
	public Sprite fusionNoCreatureBackground;
	public Sprite fusionNormalBackground;
	public Sprite fusionGlowBackground;
	[SerializeField] private MinionsForFirstMonsterHandler _minionsView = null;
	
	/// <summary>
	/// Duplicate count currently shown on the bar. It is fractional while the gain animation runs.
	/// </summary>
	private float _total;
	/// <summary>
	/// Per-view copy of the bar's material, created the first time the bar becomes visible.
	/// </summary>
	private Material _barMaterial;

	#region PROPERTIES
	protected AnimationCurve CountCurve
	{
		get { return _countCurve; }
		set { _countCurve = value; }
	}

	protected float CountDuration
	{
		get { return _countDuration; }
		set { _countDuration = value; }
	}
	
	public MinionsForFirstMonsterHandler MinionsView
	{
		get { return _minionsView; }
		set { _minionsView = value; }
	}
	#endregion
	
	#region OVERRIDES
	protected override void OnControlChanged(RewardCreatureControl oldControl, RewardCreatureControl newControl)
    {
        base.OnControlChanged(oldControl, newControl);
    }

    private void OnSubtitleChanged(string oldSubtitle, string newSubtitle)
    {
        if (Subtitle != null)
        {
            Subtitle.text = newSubtitle;
        }
    }

    private void OnRecipeChange(Recipe oldRecipe, Recipe newRecipe)
    {
        if (FusionView != null)
        {
            FusionView.InitFusionData(newRecipe);
        }
    }

    protected override void OnTypeValueChange(int oldValue, int newValue)
    {
	    int gainTier = RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(newValue).Value;
	    // The tier passed to the base call is adjusted. Champions use at least 1, and other types
	    // use one less with a floor of 0. For example, a minion of tier 3 gives 2, and a champion
	    // of tier 0 gives 1.
	    base.OnTypeValueChange(oldValue, Control.FusionData.creature.creatureType == CREATURE_TYPE.CREATURE_TYPE_CHAMPION ? Mathf.Max(gainTier, 1) : Mathf.Max(gainTier - 1, 0));

	    // The CreatureIcon field only gates this step. The sprite goes onto the base Icon, chosen
	    // from the holder named by the creature's asset bundle string.
	    if (CreatureIcon != null)
	    {
		    string iconsAssetBundleName = RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(newValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true);
		    Icon.texture = RewardsPage.Holders[iconsAssetBundleName].GetSpriteWithID(newValue).texture;
		    Icon.SetNativeSize();
          
		    Show();
	    }
    }

    private void OnFirstTimeMonsterDataChanged(RPC_Event_FirstTimeMonster oldValue, RPC_Event_FirstTimeMonster newValue)
    {
	    // Old minions are cleared every time, so a card with no first-time data shows none.
	    MinionsView.CleanUpMinions();

	    if (newValue != null)
	    {
		    if (RewardsPage.IsMinigame)
		    {
			    MinionsView.InitMinionsForMinigame(newValue);
		    }
		    else
		    {
			    MinionsView.InitMinions(newValue);
		    }
	    }
    }

    private void OnFusionValuesChanged(CreatureFusionData oldFusionData, CreatureFusionData newFusionData)
    {
        if (CreatureLevelText != null)
        {
            // Levels of 0 or less are shown as "1".
            CreatureLevelText.text = newFusionData.Level > 0 ? newFusionData.Level.ToString() : "1";
        }
        if (FusionProgressBarText != null)
        {
            // Routed through Total so the bar, text and backgrounds are redrawn together.
            Total = newFusionData.DuplicatesAvailable;
        }
    }

    private void OnColorChanged(Color oldColor, Color newColor)
    {
        if(ColorizedText != null)
        {
            for (int i = 0; i < ColorizedText.Length; i++)
            {
                ColorizedText[i].color = newColor;
            }
        }

        if (ColorizedImage != null)
        {
            int colorIndex = (int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(Control.TypeValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE).idSetColor;
            // The arrow sprite is fetched as a coroutine and assigned only when the download calls
            // back, so the image keeps its old sprite until then.
            StartCoroutine(AssetBundleDownloader.GetObject<Sprite>("resourcequalityicons.core", "CreatureArrowIcon_" + colorIndex, (result) => ColorizedImage.sprite = result));
        }
    }

    private void OnAbilityTextChanged(int ability, string oldText, string newText)
    {
        // An index past the array end is ignored instead of throwing.
        if (AbilityText.Length > ability)
        {
            AbilityText[ability].text = newText;
            // Hides the whole row when the text is null or empty, for example the second ability
            // of a non-monster.
            AbilityText[ability].transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(newText));
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        OnNameChanged(null, Control.Name);
        OnSubtitleChanged(null, Control.Subtitle);
        OnRecipeChange(null, Control.Recipe);
        // White stands in as the old colour. The handler reads only the new one.
        OnColorChanged(Color.white, Control.Color);
        OnAbilityTextChanged(0, null, Control.GetAbilityText(0));
        OnAbilityTextChanged(1, null, Control.GetAbilityText(1));
        OnFusionValuesChanged(null, Control.FusionData);
        OnFirstTimeMonsterDataChanged(null, Control.FirstTimeMonsterData);
    }

    protected float Total
    {
        get
        {
            return _total;
        }
        set
        {
            _total = value;
            // For a creature not collected yet and a positive total, the bar is measured against
            // the level-1 fusion data, so the first copies count toward the first fusion.
            // Otherwise the control's own fusion data is used.
            var currentFusionData = !RPC_LS_ClientDatabaseInit.instance.hasCollectedCreature(Control.Recipe.mResult.mIdResult) && _total > 0 ? FusionMaster.GetCreatureFusionData(Control.TypeValue, 1) : Control.FusionData;
            var duplicatesNeeded = currentFusionData.DuplicatesNeeded;
            // The total is rounded only for display. For example, 2.6 out of 4 shows "3 / 4",
            // while a maxed creature shows "MAX".
            this.FusionProgressBarText.text = currentFusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED ? "MAX" : Mathf.RoundToInt(_total).ToString() + " / " + duplicatesNeeded.ToString();

            // With 3 out of 4, progress is 0.75: the bar is three-quarters full, with the normal
            // background and the second progress colour.
            var progress = _total / currentFusionData.DuplicatesNeeded;
            // The bar is shown once the creature is owned, or once any amount is being added to an
            // unowned one.
            if (RPC_LS_ClientDatabaseInit.instance.hasCollectedCreature(Control.Recipe.mResult.mIdResult) || _total > 0f)
            {
                this.FusionProgressBarBackground.GetComponent<Image>().sprite = this.fusionNormalBackground;
                this.FusionProgressBarBackground.GetComponent<Image>().color = Color.white;
                this.FusionProgressBar.gameObject.SetActive(true);
                this.CreatureLevelText.gameObject.SetActive(true);
                this.FusionProgressBar.fillAmount = progress;

                // The material is copied once so the colour change affects only this bar.
                // Later calls reuse that copy.
                if (_barMaterial == null)
                {
                    _barMaterial = new Material(this.FusionProgressBar.material);
                    this.FusionProgressBar.material = _barMaterial;
                }
                if (progress >= 1f)
                {
                	this.FusionProgressBarBackground.GetComponent<Image>().sprite = this.fusionGlowBackground;
                	// At full progress, the fusable marker turns on only if the creature isn't
                	// maxed and its CostSC is no more than the player's amount of currency 1.
                	if (currentFusionData.fusionStatus != CREATURE_FUSION_STATUS.MAXED && currentFusionData.CostSC <= RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent)
                        this.FusableImage.gameObject.SetActive(true);
                	this.FusionProgressBar.material.SetColor("_Color", Utility.Instance.FusionProgressColorTypes[0]);
                }
                else
                {
                    this.FusionProgressBarBackground.GetComponent<Image>().sprite = this.fusionNormalBackground;
                    this.FusableImage.gameObject.SetActive(false);
                	this.FusionProgressBar.material.SetColor("_Color", Utility.Instance.FusionProgressColorTypes[1]);
                }
            }
            else
            {
                // Unowned with nothing gained: level, bar and fusable marker are hidden behind the
                // no-creature background.
                this.CreatureLevelText.gameObject.SetActive(false);
                this.FusionProgressBar.gameObject.SetActive(false);
                this.FusableImage.gameObject.SetActive(false);
                this.FusionProgressBarBackground.GetComponent<Image>().sprite = this.fusionNoCreatureBackground;
                this.FusionProgressBarBackground.GetComponent<Image>().color = Color.white;
            }
        }
    }

    private IEnumerator AddGain()
    {
	    float t = 0.0f;
	    float evaluatedTime = 0.0f;

	    int startTotal = Control.FusionData.DuplicatesAvailable;
	    // Count is the amount being added. For example, 5 available plus a Count of 3 animates
	    // from 5 to 8.
	    int endTotal = startTotal + Count;
		
	    do                
	    {
		    // Clamping lets t land exactly on 1, which is what ends the loop. With a 1-second
		    // duration at 60 frames per second, this takes about 60 frames.
		    t = Mathf.Clamp01(t + Time.deltaTime / CountDuration);
		    // The curve reshapes linear time into eased progress. Its output is the lerp weight
		    // for the total.
		    evaluatedTime = CountCurve.Evaluate(t);
		    
		    Total = Mathf.Lerp(startTotal, endTotal, evaluatedTime);
		    
		    yield return new WaitForEndOfFrame();
	    }
	    while (t != 1.0f);
    }
	
	protected override void OnAddRewardStart()
	{
		base.OnAddRewardStart();
		
		// Stops any earlier gain animation so two never write Total at once. It also stops any
		// other coroutine running on this view, such as a pending arrow sprite download.
		StopAllCoroutines();
		StartCoroutine(AddGain());
	}

	protected override void OnAddRewardStop()
	{
		base.OnAddRewardStop();
		
		StopAllCoroutines();
		// Skips straight to the end value, using CountMin as the final amount added, and then
		// clears Count.
		Total = Control.FusionData.DuplicatesAvailable + Control.CountMin;
		Count = 0;
	}

	protected override void OnRewardHidden()
	{
		//Handle Xp grant exp amounts for adding first time creatures
		EXP_SOURCES? expSource = Control.ExpSource;
		// XP is granted before the first-time entry is removed. The multiplier comes from the
		// creature's tier.
		if(expSource != null)
			XpManager.AddXp((EXP_SOURCES)expSource, XP_CLIENT_SRC.CRAFTING, XpManager.GetMultiplierByTier(Control.Tier), false);
		
		// Removing the entry from the shared list means later lookups for this creature find no
		// first-time minions.
		Control.RemoveFirstTimeMonsterData();
		
		base.OnRewardHidden();
	}
    #endregion
    
    #region CALLBACKS
    #endregion
}
