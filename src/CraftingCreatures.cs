/*
 * Runs the creature crafting page. It shows the active recipe's result creature, what it costs,
 * how many the player owns and its fusion (level-up) state, and it sends craft requests to the
 * server while applying the cost locally. Init subscribes to FusionMaster's fuse events and to the
 * first-time-monster RPC, starts the coroutines that load particles and sprites, and fills the UI.
 * CleanUp removes those subscriptions and destroys what Init created, so the two must stay paired.
 * The static activeRecipe must be non-null before Init runs, and each reassignment pushes the
 * previous recipe onto a history that LoadLastRecipe pops. A craft runs CraftRecipe, then
 * OnCraftReceivedCoroutine, then the particle, reveal and ingredient refreshes, and InitFusionData
 * redraws the fusion panel after crafts and fusion results.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class CraftingCreatures : CraftingPageBase<CraftingCreatures>, IPage
{
    #region Vars

    [SerializeField]
    CurrencyViewController _currencyController;

    [SerializeField]
    Image
    _craftingCurrencyIcon;

    [SerializeField]
    Text
    _craftingCostText;

    [SerializeField]
    Image
    _craftingCurrencyIcon2;

    [SerializeField]
    Text
    _craftingCostText2;

    [SerializeField]
    Button
    _craftingButton2;

    [SerializeField]
    Image
    _craftingMaxCurrencyIcon;

    [SerializeField]
    Text
    _craftingMaxCostText;

    [SerializeField]
    Image
    _craftingDiscoveryCurrencyIcon;

    [SerializeField]
    Text
    _craftingDiscoveryCostText;

    /// <summary>
    /// Static recipe that the whole page reads. On each assignment, a non-null current value is
    /// pushed onto lastActiveRecipes, while assigning when the current value is null clears the
    /// history. For example, setting A from null clears the history, then setting B gives [A], then
    /// setting C gives [A, B]. Assigning the same recipe twice pushes it twice, because duplicates
    /// are not filtered.
    /// </summary>
    public static Recipe activeRecipe
    {
        get { return _activeRecipe; }

        set
        {
            // The test is on the value being replaced, not on the incoming one. Setting null
            // therefore still pushes the current recipe, and the next assignment after that clears
            // the history.
            if (activeRecipe != null)
                lastActiveRecipes.Add(activeRecipe);
            else lastActiveRecipes.Clear();

            _activeRecipe = value;
        }
    }
    static Recipe _activeRecipe;

    /// <summary>
    /// Static count from the latest craft request. CraftRecipe uses it for the request and the
    /// local cost, and RevealResource uses it to pick the summon animation (5 or more plays the Max
    /// variant).
    /// </summary>
    static int countOfLastCraft;
    [SerializeField]
    CraftingNameHeader _nameHeader;
    public Text resourceCount;
    public Image resourceIcon;
    public Image resourceIconClone;
    public Image resourceIconClone2;
    public Image resourceIconClone3;
    public Image resourceIconClone4;
    public Button fuseButton;
    public GameObject fuseTenButton;

    [SerializeField]
    Button
    _fuseMaxButton;

    [SerializeField]
    Text
    _fuseMaxText;

    public GameObject infoBackground;
    public Text resourceInfo;
    public RawImage resourceBackground;

    public List<ParticleAnimationValues> particleAnimationValues = new List<ParticleAnimationValues>();
    public GameObject craftParticleHolder;
    public GameObject craftFirstParticle;
    /// <summary>
    /// Pooled craft particles. AnimateParticle appends to this list, and each run indexes only from
    /// the count the list had when that run started.
    /// </summary>
    List<GameObject> craftParticle = new List<GameObject>();

    GameObject fuseButtonParticle;

    public List<Texture2D> craftingBackgrounds = new List<Texture2D>();

    float fuseTenAnimationTime;

    [SerializeField]
    Text
    _levelText;

    [SerializeField]
    Image
    _fusionButtonBackground;

    [SerializeField]
    Button
    _fusionButton;

    [SerializeField]
    Button
    _fusionButton2;

    [SerializeField]
    Button
    _fusionButton3;

    [SerializeField]
    Sprite
    _fusionButtonActiveIcon;

    [SerializeField]
    Sprite
    _fusionButtonInactiveIcon;

    [SerializeField]
    Text
    _fusionText;

    [SerializeField]
    Text
    _fusionText2;

    [SerializeField]
    GameObject
    _fusionXpBackground;

    [SerializeField]
    Text
    _fusionXpValueText;

    [SerializeField]
    CraftingCreatureStats
    _creatureStats;

    [SerializeField]
    Text
    _fusionPurchaseText;


    [SerializeField]
    CreatureFusionData
    _fusionData;

    [SerializeField]
    Image
    _dublicatesNeededProgressBar;

    [SerializeField]
    Image
    _dublicatesNeededProgressBarReflection;

    [SerializeField]
    Animation
    _fusionArrowProgressBar;

    [SerializeField]
    GameObject
    _fusionArrow;

    [SerializeField]
    GameObject
    _fusionArrow2;

    [SerializeField]
    GameObject
    _fusionArrow3;

    public Sprite fusionNoCreatureBackground;
    public Sprite fusionNormalBackground;
    public Sprite fusionGlowBackground;

    GameObject fusionParticle;

    public GameObject fuseButtonHolder;
    public GameObject shopButtonHolder;

    [SerializeField]
    MinionsForFirstMonsterHandler
    _minionsForFirstMonster;

    [SerializeField]
    Animation
    _minionsForFirstMonsterAnimation;

    [SerializeField]
    FlyingXp
    _flyingXp;

    [SerializeField]
        RectTransform
        _closeButtonTransform;

    [SerializeField]
        GameObject
        _defaultButtonHolder;
    [SerializeField]
        GameObject
        _defaultButtonHolderMax;

    [SerializeField]
        GameObject
        _discoverButtonHolder;

    [SerializeField]
        GameObject
        _shopButtonHolder;

    [SerializeField]
        Button
        _discoverButton;
    /// <summary>
    /// True when the database count for the result creature is negative, which InitImage treats as
    /// never crafted. It selects the first-time cost and the discover button. CraftRecipe clears it
    /// after the first craft.
    /// </summary>
    bool _notCrafted;

    #endregion

    #region ActiveRecipe

    #region Lastrecipe

    /// <summary>
    /// History of earlier active recipes. The last element is the most recent one, as GetLastRecipe
    /// reads it.
    /// </summary>
    static List<Recipe> lastActiveRecipes = new List<Recipe>();
    #endregion

    /// <summary>
    /// Stops every Animation component on this GameObject itself, not on its children.
    /// Material-animating children that are not active and enabled get their Image disabled. Only
    /// after both steps does the base class navigate back.
    /// </summary>
    protected override void OnLoadPreviousPage()
    {
        foreach (Animation a in GetComponents<Animation>())
        {
            a.Stop();
        }

        foreach (AnimationModifyMaterialFloat a in GetComponentsInChildren<AnimationModifyMaterialFloat>())
        {
            if (!a.isActiveAndEnabled)
                a.GetComponent<Image>().enabled = false;
        }
        base.OnLoadPreviousPage();
    }

    /// <summary>
    /// Handler for the first-time-monster RPC event. Init subscribes it and CleanUp removes it.
    /// </summary>
    void OnFirstTimeMonster(RPC_Event_FirstTimeMonster rpc)
    {
        StartCoroutine(FirstTimeMonsterRoutine(rpc));
    }

    /// <summary>
    /// Sequence: set up the minion reward display, wait 1 s, fly the minion handler's Experience
    /// value, play the start clip and wait its length, then play the end clip and wait its length.
    /// Both clip names must exist on the Animation, because GetClip returns null for an unknown
    /// name and .length would then throw.
    /// </summary>
    IEnumerator FirstTimeMonsterRoutine(RPC_Event_FirstTimeMonster rpc)
    {
        _minionsForFirstMonster.InitMinions(rpc);

        yield return new WaitForSeconds(1.0f);

        _flyingXp.gameObject.SetActive(true);
        _flyingXp.value = _minionsForFirstMonster.Experience;
        _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
        _minionsForFirstMonsterAnimation.Play("ShopBoosterMinionRewardStart");

        yield return new WaitForSeconds(_minionsForFirstMonsterAnimation.GetClip(
            "ShopBoosterMinionRewardStart").length);

        _minionsForFirstMonsterAnimation.Play("ShopBoosterMinionRewardEnd");

        yield return new WaitForSeconds(_minionsForFirstMonsterAnimation.GetClip("ShopBoosterMinionRewardEnd").length);
    }

    /// <summary>
    /// Switches the main menu to the shop state. The purchase-only case in InitIngredients shows
    /// the shop button holder.
    /// </summary>
    public void GoToShop()
    {
        MainMenuHolder.Instance.ChangeState(MAINMENUSTATE.SHOP);
    }

    /// <summary>
    /// Requires activeRecipe to be set. Several lines here dereference activeRecipe.mResult, and
    /// InitFusionData must run before the synchronous InitImage call because InitImage reads
    /// _fusionData.creature.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        // Resets _EffectStrength to 0 on every child Image that has a material, so no leftover
        // shader effect shows when the page opens.
        foreach (Image i in GetComponentsInChildren<Image>())
        {
            if (i.material != null)
            {
                i.material.SetFloat(Shader.PropertyToID("_EffectStrength"), 0);
            }
        }

        // Raised here and lowered again in CleanUp.
        SingletonMonobehaviour<XpManager>.Instance.IsCrafting = true;

        FusionMaster.eventFuseSuccess += OnFusionSuccess;
        FusionMaster.eventFuseFail += OnFusionFail;

        // Must be unsubscribed in CleanUp with the same handler, or the event would keep calling
        // into this page after it is gone.
        NetworkResponseManager.GetRPCEvent<RPC_Event_FirstTimeMonster>(FL_RPCTYPE.FL_RPCTYPE_EVENT_FIRSTTIMEMONSTER)
            .GenericRPCEvent += OnFirstTimeMonster;

        DeckCustomizationPage.activeCraftingType = activeRecipe.mResult.mIngredientType;

        // Target bundle and page name used when navigating back from this page.
        previousPage = new PreviousPageValues("deckcustomization.core", "DeckCustomizationPage");

        InitFusionData(FusionMaster.GetCreatureFusionData(activeRecipe.mResult.mIdResult, -1));

        // Currencies 1 and 2 are shown as they are. The crafting-color currency ID is the color
        // index plus 3, so color 2 shows currency 5. InitSprites subtracts the same 3 and
        // CraftRecipe compares against it.
        _currencyController.SetCurrency(1,
            RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);

        _currencyController.SetCurrency(2,
            RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);

        _currencyController.SetCurrency((int)DeckCustomizationPage.activeCraftingColor + 3,
            RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(
            (int)DeckCustomizationPage.activeCraftingColor + 3).mCurrent);


        // These three coroutines run side by side, and InitImage below runs at once without
        // waiting for any of them.
        StartCoroutine(InitParticle());
        StartCoroutine(InitFusionParticle());
        StartCoroutine(InitIngredients());
        InitImage();
        // Registers the resource bundle with the base page's unload list.
        AddAssetbundleToUnloadList("craftresources.core");
        // Hides the main menu holder while the page is open. CleanUp shows it again.
        MainMenuHolder.Instance.SetHolderActive(false);
    }

    /// <summary>
    /// Redraws the whole fusion panel from one CreatureFusionData and stores it in _fusionData for
    /// the click and fail handlers. The fill ratio decides the state. For example, 3 available of 4
    /// needed gives 0.75, so fusion stays disabled and the bar uses color 1. With 5 of 4 the ratio
    /// is 1.25, so fusion is enabled unless a fusion is in progress or the creature is maxed.
    /// </summary>
    void InitFusionData(CreatureFusionData fusionData)
    {
        _fusionData = fusionData;
        _creatureStats.gameObject.SetActive(false);
        // A level of 0 or less shows an empty label.
        _levelText.text = fusionData.Level > 0 ? fusionData.Level.ToString() : string.Empty;
        resourceCount.text = fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED
            ? "MAX" : fusionData.DuplicatesAvailable + "/" +
            fusionData.DuplicatesNeeded;

        // Float division: 0/0 gives NaN, and a positive count over 0 needed gives Infinity.
        float duplicates = (float)fusionData.DuplicatesAvailable / (float)fusionData.DuplicatesNeeded;
        // NaN becomes 1 only when the creature is maxed. A full bar is then shown for a maxed
        // creature with nothing needed.
        duplicates = fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED && float.IsNaN(duplicates) ? 1.0f : duplicates;

        _creatureStats.gameObject.SetActive(true);
        _creatureStats.InitStats(fusionData);
        // The upcoming-stats preview is on only when enough duplicates exist and the creature is
        // not maxed.
        _creatureStats.isUpcomingActive = duplicates >= 1.0f && !(fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED);

        // An uncollected creature always gets the disabled branch below, whatever its duplicate
        // counts.
        if (RPC_LS_ClientDatabaseInit.instance.hasCollectedCreature(activeRecipe.mResult.mIdResult))
        {
            _dublicatesNeededProgressBar.enabled = true;
            _dublicatesNeededProgressBar.fillAmount = duplicates;
            _dublicatesNeededProgressBarReflection.fillAmount = duplicates;
            // Gives the bar its own material copy, so the SetColor calls below tint only this bar
            // and not a shared asset. Each call copies whatever material the bar currently has.
            _dublicatesNeededProgressBar.material = new Material(_dublicatesNeededProgressBar.material);

            if (duplicates >= 1.0f)
            {
                // A fusion button is enabled only when no fusion is pending in FusionMaster and
                // the creature is below max.
                SetButtonInteractable(_fusionButton, !FusionMaster.FusionInProgress &&
                    !(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED));

                SetButtonInteractable(_fusionButton2, !FusionMaster.FusionInProgress &&
                    !(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED));

                SetButtonInteractable(_fusionButton3, !FusionMaster.FusionInProgress &&
                    !(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED));

                _fusionText.text = fusionData.CostSC.ToString();
                _fusionText2.text = fusionData.CostSC.ToString();
                _fusionPurchaseText.text = fusionData.CostSC.ToString();

                _fusionXpBackground.SetActive(true);
                // XP preview for reaching the next level (Level + 1).
                _fusionXpValueText.text = XpManager.GetXpFromCreature(_fusionData, (uint)(_fusionData.Level + 1), true, false).ToString();

                _fusionArrow.SetActive(!(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED));
                _fusionArrow2.SetActive(!(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED));
                _fusionArrow3.SetActive(!(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED));

                // Starts the looping shine only if it is not already playing, so repeated redraws
                // do not restart it. A maxed creature never starts it.
                if (!_fusionArrowProgressBar.isPlaying)
                {
                    if (_fusionData.fusionStatus != CREATURE_FUSION_STATUS.MAXED)
                    {
                        _fusionArrowProgressBar["LevelUpShine"].speed = 1.0f;
                        _fusionArrowProgressBar["LevelUpShine"].wrapMode = WrapMode.Loop;
                        _fusionArrowProgressBar.Play("LevelUpShine");
                    }
                }

                // Color index 0 marks ready-to-fuse, and index 1 below marks not ready.
                _dublicatesNeededProgressBar.material.SetColor("_Color", SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[0]);
            }

            else
            {
                SetButtonInteractable(_fusionButton, false);
                SetButtonInteractable(_fusionButton2, false);
                SetButtonInteractable(_fusionButton3, false);
                _fusionText.text = fusionData.CostSC.ToString();
                _fusionText2.text = fusionData.CostSC.ToString();
                _fusionPurchaseText.text = fusionData.CostSC.ToString();
                _fusionXpBackground.SetActive(false);

                // Turns off looping and raises the speed so a running shine pass ends almost at
                // once instead of repeating.
                _fusionArrowProgressBar["LevelUpShine"].wrapMode = WrapMode.Default;
                _fusionArrowProgressBar["LevelUpShine"].normalizedSpeed = 100.0f;

                _fusionArrow.SetActive(false);
                _fusionArrow2.SetActive(false);
                _fusionArrow3.SetActive(false);

                _dublicatesNeededProgressBar.material.SetColor("_Color", SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[1]);
            }
        }
        else
        {
            SetButtonInteractable(_fusionButton, false);
            SetButtonInteractable(_fusionButton2, false);
            SetButtonInteractable(_fusionButton3, false);
            _fusionXpBackground.SetActive(false);
            _fusionText.text = fusionData.CostSC.ToString();
            _fusionText2.text = fusionData.CostSC.ToString();
            _fusionPurchaseText.text = fusionData.CostSC.ToString();
            _dublicatesNeededProgressBar.enabled = false;

            _fusionArrow.SetActive(false);
             _fusionArrow.SetActive(false);
            _fusionArrow2.SetActive(false);
            _fusionArrow3.SetActive(false);
        }
    }

    /// <summary>
    /// Null-safe. It sets interactable and restyles the button's children to match. For the three
    /// fusion buttons, the child named "Icon" gets the active or inactive sprite. On enable, black
    /// text becomes gold (0.976, 0.737, 0.275). On disable, any text that is not white becomes
    /// black. White labels never change, and gold text returns to gold only by passing through
    /// black. Outlines follow the enabled state.
    /// </summary>
    void SetButtonInteractable(Button button, bool value)
    {
        if (button != null)
        {
            button.interactable = value;

            foreach (Image i in button.GetComponentsInChildren<Image>())
            {
                if (button == _fusionButton || button == _fusionButton2 || button == _fusionButton3)
                {
                    button.transform.Find("Icon").GetComponent<Image>().sprite =
                        value ? _fusionButtonActiveIcon : _fusionButtonInactiveIcon;
                }
            }

            foreach (Text t in button.GetComponentsInChildren<Text>())
            {
                if (value)
                {
                    if (t.color == Color.black)
                        t.color = new Color(0.976f, 0.737f, 0.275f, 1f);
                }
                else
                {
                    if (t.color != Color.white)
                        t.color = Color.black;
                }

                if (t.GetComponent<Outline>() != null)
                    t.transform.GetComponent<Outline>().enabled = value;
            }
        }
    }

    /// <summary>
    /// All three fusion buttons are disabled first, so a second click cannot submit again while the
    /// result is pending. Only soft currency (ID 1) is checked locally against CostSC.
    /// </summary>
    public void OnClickFusion()
    {
        SetButtonInteractable(_fusionButton, false);
        SetButtonInteractable(_fusionButton2, false);
        SetButtonInteractable(_fusionButton3, false);

        // When the player is short, the fail handler runs directly without contacting
        // FusionMaster. It shows the message and redraws, which re-enables the buttons where
        // allowed.
        if (RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent < _fusionData.CostSC)
            OnFusionFail(CREATURE_FUSION_STATUS.NOT_FUSABLE_SC);


        else

            FusionMaster.Fuse(_fusionData);
    }

    /// <summary>
    /// Subscribed to FusionMaster.eventFuseSuccess in Init. It first ends the lab button glow even
    /// when the fused creature is a different one.
    /// </summary>
    void OnFusionSuccess(CreatureFusionData fusionData)
    {
        MainMenuManager.EndGlowing(MAINMENUBUTTONGLOW.LAB);

        // Ignores results for any creature other than the one this page shows, because the event
        // is shared.
        if (_fusionData.creature.id != fusionData.creature.id)
        {
            return;
        }

        if (_currencyController != null)
        {
            _currencyController.SetCurrency(1,
                RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
        }

        // Reaching the maximum level plays the max level-up sound, and any other level plays the
        // normal one.
        if (fusionData.Level >= FusionMaster.GetMaxLevel(fusionData.creature))
            AudioManager.PlayAudio(SFXFILES.CREATURELEVELUPMAX);

        else AudioManager.PlayAudio(SFXFILES.CREATURELEVELUP);

        GetComponent<Animation>().PlayQueued("CraftCreatureLevelUp");
        // XP for the level just reached. All three creature types listed below display it the same
        // way, and any other type shows no flying XP.
        ushort xp = XpManager.GetXpFromCreature(fusionData, (uint)fusionData.Level, true, true);
        switch (fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
                _flyingXp.gameObject.SetActive(true);
                _flyingXp.value = xp;
                _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
                break;
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                _flyingXp.gameObject.SetActive(true);
                _flyingXp.value = xp;
                _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                _flyingXp.gameObject.SetActive(true);
                _flyingXp.value = xp;
                _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
                break;
        }
        InitFusionData(fusionData);
    }

    IEnumerator InitFusionParticle()
    {
        yield return null;
    }

    /// <summary>
    /// Only a soft-currency shortage shows a message. Every status then redraws from the stored
    /// _fusionData so the buttons disabled in OnClickFusion get their state back.
    /// </summary>
    void OnFusionFail(CREATURE_FUSION_STATUS status)
    {
        if (status == CREATURE_FUSION_STATUS.NOT_FUSABLE_SC)
        {
            InfoManager.ShowInfo(Localization.Get("FUSION_NOT_ENOUGH_SC_BODY"), Localization.Get("FUSION_NOT_ENOUGH_SC_HEADER"));
        }

        InitFusionData(_fusionData);
    }

    /// <summary>
    /// Mirror of Init. Every subscription made there is removed here, and created objects are
    /// destroyed.
    /// </summary>
    protected override void CleanUp()
    {
        SingletonMonobehaviour<XpManager>.Instance.IsCrafting = false;

        NetworkResponseManager.GetRPCEvent<RPC_Event_FirstTimeMonster>(FL_RPCTYPE.FL_RPCTYPE_EVENT_FIRSTTIMEMONSTER)
            .GenericRPCEvent -= OnFirstTimeMonster;

        FusionMaster.eventFuseFail -= OnFusionFail;
        FusionMaster.eventFuseSuccess -= OnFusionSuccess;


        // The pool name must match the one created in InitParticle and read in AnimateParticle.
        ObjectPool.RemoveObjectPool("craftParticle");

        Destroy(craftFirstParticle);
        craftFirstParticle = null;

        Destroy(fusionParticle);
        fusionParticle = null;

        // Stops pending loader and animation coroutines so none of them touch destroyed objects.
        StopAllCoroutines();

        // An icon is destroyed only if it has been re-parented under PreParticleCanvas. There it
        // is no longer a child of this page and would outlive it.
        if (resourceIcon.transform.parent == SingletonMonobehaviour<PreParticleCanvas>.Instance.transform)
            Destroy(resourceIcon.gameObject);

        if (resourceIconClone.transform.parent == SingletonMonobehaviour<PreParticleCanvas>.Instance.transform)
            Destroy(resourceIconClone.gameObject);

        if (resourceIconClone2.transform.parent == SingletonMonobehaviour<PreParticleCanvas>.Instance.transform)
            Destroy(resourceIconClone2.gameObject);

        if (resourceIconClone3.transform.parent == SingletonMonobehaviour<PreParticleCanvas>.Instance.transform)
            Destroy(resourceIconClone3.gameObject);

        if (resourceIconClone4.transform.parent == SingletonMonobehaviour<PreParticleCanvas>.Instance.transform)
            Destroy(resourceIconClone4.gameObject);

        MainMenuHolder.Instance.SetHolderActive(true);
    }

    /// <summary>
    /// Returns the newest history entry without removing it, or null when the history is empty.
    /// </summary>
    public static Recipe GetLastRecipe()
    {
        if (lastActiveRecipes.Count == 0) return null;

        return lastActiveRecipes[lastActiveRecipes.Count - 1];
    }

    /// <summary>
    /// Pops the most recent recipe from the history and makes it active again. The backing field
    /// is assigned directly so nothing is pushed, and the RemoveAt then removes the loaded entry,
    /// so the net change is one step back. The caller must ensure the history is not empty, because
    /// activeRecipe is dereferenced right after.
    /// </summary>
    public static void LoadLastRecipe()
    {
        _activeRecipe = GetLastRecipe();
        DeckCustomizationPage.activeCraftingType = activeRecipe.mResult.mIngredientType;
        // The crafting color is derived from the restored recipe, so the color-set lookup below
        // uses the matching color.
        DeckCustomizationPage.activeCraftingColor = RPC_LS_ClientDatabaseInit.instance.laborData.
            GetColorFromResourceID(activeRecipe.mID, activeRecipe.mResult.mIngredientType);
        lastActiveRecipes.RemoveAt(lastActiveRecipes.Count - 1);

        CraftingSetColor activeColor = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID((int)
            DeckCustomizationPage.activeCraftingColor, DeckCustomizationPage.activeCraftingType);

        // Scans every set of that color for the recipe ID. The loops do not break, so if the ID
        // appears in several sets the last match wins. With no match, activeSet and activeSetID
        // keep their old values.
        for (int i = 0; i < activeColor.craftingSets.Count; i++)
        {
            for (int ii = 0; ii < activeColor.craftingSets[i].receipts.Count; ii++)
            {
                if (activeColor.craftingSets[i].receipts[ii].mID == activeRecipe.mID)
                {
                    CraftResourcePage.activeSet = activeColor.craftingSets[i];
                    CraftResourcePage.activeSetID = i;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// CraftRecipe starts this right after sending the request, not when a server reply arrives. It
    /// runs up to its first yield before CraftRecipe reaches ChangeCount and the local currency
    /// deduction. After the end-of-frame wait, InitIngredients therefore sees the updated counts.
    /// </summary>
    IEnumerator OnCraftReceivedCoroutine(int value, int previousCount, bool firstTimeCrafted = false)
    {
        // The general craft quest gets the crafted count, and the type-specific quest below gets
        // the same count.
        QuestManager.Instance.TriggerQuest(QUEST_TYPE.CRAFT_CREATURE, (uint)value, SET_COLOR.SET_COLOR_INVALIDE);

        switch (_fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.CRAFT_MINION, (uint)value, SET_COLOR.SET_COLOR_INVALIDE);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.CRAFT_FIGHTLING, (uint)value, SET_COLOR.SET_COLOR_INVALIDE);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.CRAFT_CHAMPION, (uint)value, SET_COLOR.SET_COLOR_INVALIDE);
                break;
        }

        // During the tutorial, when the obscured pref named after the crafting state is 1, the
        // crafting button glow is switched off.
        if (RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 1)
        {
            if (ObscuredPrefs.GetInt(MAINMENUSTATE.CRAFTING.ToString()) == 1)
            {
                MainMenuHolder.Instance.ActivateGlowOnButtonByTargetState(MAINMENUSTATE.CRAFTING, false);
            }
        }

        // Particles and the reveal run side by side. AnimateParticle redraws the fusion panel once
        // its flight of about 1 s ends.
        StartCoroutine(AnimateParticle(value));
        StartCoroutine(RevealResource(previousCount, firstTimeCrafted));

        yield return new WaitForEndOfFrame();
        StartCoroutine(InitIngredients());
        // The name string must match the method name. The 1 s delay lets the reveal run before the
        // icon colors and _notCrafted are recalculated.
        Invoke("InitImage", 1f);
    }

    /// <summary>
    /// Exactly one summon animation is queued behind whatever is playing. First-time wins over a
    /// count of 5 or more, which wins over the normal one.
    /// </summary>
    IEnumerator RevealResource(int previousCount, bool firstTimeCrafted = false)
    {
        if (firstTimeCrafted)
            GetComponent<Animation>().PlayQueued("CraftCreatureSummonFirstTime");
        else if (countOfLastCraft >= 5)
            GetComponent<Animation>().PlayQueued("CraftCreatureSummonMax");
        else GetComponent<Animation>().PlayQueued("CraftCreatureSummon");
        yield return new WaitForSeconds(.3f);
        // After 0.3 s, all five icon copies are set to white with no effect. This lifts the black
        // silhouette InitImage gives uncrafted creatures.
        resourceIcon.material.SetColor("_Color", Color.white);
        resourceIcon.material.SetFloat("_EffectStrength", 0);

        resourceIconClone.material.SetColor("_Color", Color.white);
        resourceIconClone.material.SetFloat("_EffectStrength", 0);

        resourceIconClone2.material.SetColor("_Color", Color.white);
        resourceIconClone2.material.SetFloat("_EffectStrength", 0);

        resourceIconClone3.material.SetColor("_Color", Color.white);
        resourceIconClone3.material.SetFloat("_EffectStrength", 0);

        resourceIconClone4.material.SetColor("_Color", Color.white);
        resourceIconClone4.material.SetFloat("_EffectStrength", 0);
        // Keeps the coroutine alive for about 2 s in total, with no further work.
        yield return new WaitForSeconds(1.7f);
    }

    /// <summary>
    /// Loads the fuse-button particle into its field and the ice-ball prefab as the pool template.
    /// It then replaces the local with the crafting particle for the result's rarity and places one
    /// instance of it.
    /// </summary>
    IEnumerator InitParticle()
    {
        yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core",
            "CFXM3_Hit_Light_B_Air", delegate (GameObject result) { fuseButtonParticle = result; }));

        // This local shadows the craftParticle list field. The list is not touched in this method.
        GameObject craftParticle = null;
        yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core", "CFX3_IceBall_A",
            delegate (GameObject result) { craftParticle = result; }));

        // Creates the pool named "craftParticle" under craftParticleHolder.
        ObjectPool.CreateObjectPool(craftParticle, "craftParticle", true, craftParticleHolder.transform, 5);

        // Every listed rarity loads the same prefab. A rarity not listed leaves the local holding
        // the ice-ball template, which is then instantiated instead.
        switch (RPC_LS_ClientDatabaseInit.instance.
            GetResourceWithID(activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType).idQualityLevel)
        {

            case RESSOURCE_RARITY.RESSOURCE_RARITY_COMMON:
                yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core", "CraftCreature_01",
                    delegate (GameObject result) { craftParticle = result; }));
                break;

            case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_ONE:
                yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core", "CraftCreature_01",
                    delegate (GameObject result) { craftParticle = result; }));
                break;

            case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_TWO:
                yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core", "CraftCreature_01",
                    delegate (GameObject result) { craftParticle = result; }));
                break;

            case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_THREE:
                yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core", "CraftCreature_01",
                    delegate (GameObject result) { craftParticle = result; }));
                break;

            case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_EPIC:
                yield return StartCoroutine(AssetBundleDownloader.GetObject("particle.core", "CraftCreature_01",
                    delegate (GameObject result) { craftParticle = result; }));
                break;
        }


        craftFirstParticle = Instantiate(craftParticle);
        craftFirstParticle.transform.position = resourceIcon.transform.position;
        Vector3 pos = craftFirstParticle.transform.position;
        // Puts the particle at the icon's x and z with y forced to 0, at unit scale.
        craftFirstParticle.transform.position = new Vector3(pos.x, 0, pos.z);
        craftFirstParticle.transform.localScale = Vector3.one;
    }


    /// <summary>
    /// Flies up to count pooled particles from the fuse button toward the resource icon for about 1
    /// s. The count is capped by the number of curves: a craft of 10 with 5 curve sets moves 5
    /// particles.
    /// </summary>
    IEnumerator AnimateParticle(int count)
    {
        // Each listed rarity plays the same success sound, and this happens only for creature
        // results.
        if (activeRecipe.mResult.mIngredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
        {
            switch (RPC_LS_ClientDatabaseInit.instance.
            GetResourceWithID(activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType).idQualityLevel)
            {
                case RESSOURCE_RARITY.RESSOURCE_RARITY_COMMON:
                    AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS);
                    break;

                case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_ONE:
                    AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS);
                    break;

                case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_TWO:
                    AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS);
                    break;

                case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_THREE:
                    AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS);
                    break;

                case RESSOURCE_RARITY.RESSOURCE_RARITY_STAR_EPIC:
                    AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS);
                    break;
            }
        }
        float animationDuration = 0;
        Vector3 posMultiplier = Vector3.zero;
        // The offset from button to icon. Each particle's position is the button position plus
        // this offset scaled per axis by its curves.
        Vector3 posDiff = resourceIcon.transform.position - fuseButton.transform.position;

        // Start index of this run's particles, so earlier entries left in the list from previous
        // crafts are not moved.
        int particleStartInList = craftParticle.Count;
        for (int i = 0; i < particleAnimationValues.Count && i < count; i++)
        {
            craftParticle.Add(ObjectPool.GetPooledObject("craftParticle", 1.0f));
        }

        while (animationDuration <= 1.0f)
        {

            for (int i = 0; i < particleAnimationValues.Count && i < count; i++)
            {
                // Curve values at time t scale the offset. With an offset of (200, 300) and curve
                // values (0.5, 1), the particle sits at the button plus (100, 300). The z offset
                // is always 0.
                posMultiplier = new Vector3(particleAnimationValues[i].particleXPosition.Evaluate(animationDuration),
                        particleAnimationValues[i].particleYPosition.Evaluate(animationDuration), 1);

                craftParticle[particleStartInList + i].transform.position = fuseButton.transform.position + new Vector3
                    (posDiff.x * posMultiplier.x, posDiff.y * posMultiplier.y);
            }
            // Time advances by real frame time until it passes 1, so the flight lasts about 1 s at
            // any frame rate.
            animationDuration += Time.deltaTime ;
            yield return new WaitForEndOfFrame();
        }

        InitFusionData(FusionMaster.GetCreatureFusionData(activeRecipe.mResult.mIdResult, -1));

    }

    /// <summary>
    /// Waits one frame. It then derives the color sprite name from slot 0's currency ID minus 3, so
    /// currency 5 loads color sprite 2, and applies that sprite at 64x64 to the four cost icons.
    /// The load is started but not awaited, so callers continue before the sprite arrives.
    /// </summary>
    IEnumerator InitSprites()
    {
        yield return null;
        int currencyId = activeRecipe.GetIngredientForSlot(0).mIdResult;

        StartCoroutine(AssetBundleDownloader.GetObject("currencies.core", "FL_crafting_color_" + (currencyId - 3)
            , (Sprite result) =>
            {
                _craftingCurrencyIcon.sprite = result;
                _craftingCurrencyIcon.rectTransform.sizeDelta = new Vector2(64, 64);

                _craftingCurrencyIcon2.sprite = result;
                _craftingCurrencyIcon2.rectTransform.sizeDelta = new Vector2(64, 64);

                _craftingDiscoveryCurrencyIcon.sprite = result;
                _craftingDiscoveryCurrencyIcon.rectTransform.sizeDelta = new Vector2(64, 64);

                _craftingMaxCurrencyIcon.sprite = result;
                _craftingMaxCurrencyIcon.rectTransform.sizeDelta = new Vector2(64, 64);
            },
            false));
    }

    /// <summary>
    /// Fills costs, button holders and the result artwork. It runs from Init and again after each
    /// craft, so every holder it shows or hides must be set on each path.
    /// </summary>
    IEnumerator InitIngredients()
    {
        yield return StartCoroutine(InitSprites());

        // A creature not yet crafted shows the first-time price on the discover button. Otherwise
        // both regular cost labels show slot 0's count.
        if (_notCrafted)
        {
            _craftingDiscoveryCostText.text = activeRecipe.mFirstTimeCount.ToString();
        }
        else
        {
            _craftingCostText.text = activeRecipe.GetIngredientForSlot(0).mCount.ToString();
            _craftingCostText2.text = activeRecipe.GetIngredientForSlot(0).mCount.ToString();
        }

        // A slot 0 cost of 0 marks the creature as purchase-only. Only the shop holder is shown,
        // and the branches further down leave it that way because both require a cost above 0.
        if (activeRecipe.GetIngredientForSlot(0).mCount > 0)
            _shopButtonHolder.SetActive(false);
        else
        {
            resourceInfo.text = Localization.Get("FOR_PURCHASE_ONLY");
            _defaultButtonHolder.SetActive(false);
            _defaultButtonHolderMax.SetActive(false);
            _discoverButtonHolder.SetActive(false);
            _shopButtonHolder.SetActive(true);
        }

        // Loads the sprite holder prefab for the result and applies the same sprite to all five
        // icon copies. The bundle is then added to the unload list.
        yield return StartCoroutine(AssetBundleDownloader.GetObject(RPC_LS_ClientDatabaseInit.instance.
            getABStringFromResource(activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType, true),
            RPC_LS_ClientDatabaseInit.instance.
            getABPrefabFromResource(activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType, true),
            delegate (GameObject result)
            {
                resourceIcon.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(activeRecipe.mResult.mIdResult);
                resourceIconClone.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(activeRecipe.mResult.mIdResult);
                resourceIconClone2.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(activeRecipe.mResult.mIdResult);
                resourceIconClone3.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(activeRecipe.mResult.mIdResult);
                resourceIconClone4.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(activeRecipe.mResult.mIdResult);
            }));

        AddAssetbundleToUnloadList(RPC_LS_ClientDatabaseInit.instance.
             getABStringFromResource(activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType, true));
       
        resourceIcon.rectTransform.sizeDelta = new Vector2(1024, 1024);
        resourceIconClone.rectTransform.sizeDelta = new Vector2(1024, 1024);
        resourceIconClone2.rectTransform.sizeDelta = new Vector2(1024, 1024);
        resourceIconClone3.rectTransform.sizeDelta = new Vector2(1024, 1024);
        resourceIconClone4.rectTransform.sizeDelta = new Vector2(1024, 1024);
        _nameHeader.Init(activeRecipe);

        bool infoActive = infoBackground.activeInHierarchy;
        int hasResourceCollectedCount = RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(
            activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType);
  
        if (infoBackground.activeInHierarchy && !infoActive)
            infoBackground.GetComponent<Animation>().Play();

        // Both craft buttons are enabled only if a single craft is possible, checked with the
        // first-time flag.
        SetButtonInteractable(fuseButton, CreatureCraftable(activeRecipe, 1, _notCrafted));
        SetButtonInteractable(_craftingButton2, CreatureCraftable(activeRecipe, 1, _notCrafted));

        // Regular crafting. Fewer than 5 possible crafts shows the normal holder. Otherwise the
        // max holder is shown with the total cost: a maximum of 7 at a cost of 20 shows "140" and
        // "7x".
        if (activeRecipe.GetIngredientForSlot(0).mCount > 0 && !_notCrafted)
        {
            _discoverButtonHolder.SetActive(false);
            _shopButtonHolder.SetActive(false);
            int maxCraftable = CreatureMaxCraftable(activeRecipe);
            if (maxCraftable < 5)
            {
                _defaultButtonHolderMax.SetActive(false);
                _defaultButtonHolder.SetActive(true);
            }
            else
            {
                _defaultButtonHolder.SetActive(false);
                _defaultButtonHolderMax.SetActive(true);
                _craftingMaxCostText.text = (maxCraftable * activeRecipe.GetIngredientForSlot(0).mCount).ToString();
                _fuseMaxText.text = maxCraftable + "x";
                SetButtonInteractable(_fuseMaxButton, true);
            }
        }
        else if (activeRecipe.GetIngredientForSlot(0).mCount > 0)
        {
            _defaultButtonHolder.SetActive(false);
            _defaultButtonHolderMax.SetActive(false);
            _discoverButtonHolder.SetActive(true);

            SetButtonInteractable(_discoverButton, CreatureCraftable(activeRecipe, 1, true));
        }
        // Rebuilds the layout at once so the holder swaps above are positioned this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);

    }

    /// <summary>
    /// A negative count turns all five icons black and sets _notCrafted. A count of 0 or more shows
    /// them white. The background tint is indexed by the result's set color, and the background
    /// texture by its quality level, so craftingBackgrounds needs an entry for every quality value
    /// in use.
    /// </summary>
    public void InitImage()
    {
        int count = RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(
            activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType);

        resourceIcon.material.SetColor("_Color", count >= 0 ? Color.white : Color.black);
        resourceIconClone.material.SetColor("_Color", count >= 0 ? Color.white : Color.black);
        resourceIconClone2.material.SetColor("_Color", count >= 0 ? Color.white : Color.black);
        resourceIconClone3.material.SetColor("_Color", count >= 0 ? Color.white : Color.black);
        resourceIconClone4.material.SetColor("_Color", count >= 0 ? Color.white : Color.black);

        _notCrafted = count < 0;

        // For a creature not yet crafted that can be crafted once, shows the XP the first craft
        // grants, which is the level 1 value.
        if (_notCrafted && CreatureCraftable(activeRecipe, 1))
        {
            _fusionXpBackground.SetActive(true);
            uint tier = (uint)RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(_fusionData.creature.id).Value;
            ushort xp = XpManager.GetXpFromCreature(_fusionData, 1, false, false);
            _fusionXpValueText.text = xp.ToString();
        }

        resourceBackground.material.SetColor("_Color",
            SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[(int)
            RPC_LS_ClientDatabaseInit.instance.
            GetResourceWithID(activeRecipe.mResult.mIdResult, activeRecipe.mResult.mIngredientType).idSetColor]);

        resourceBackground.texture =
            craftingBackgrounds[(int)RPC_LS_ClientDatabaseInit.instance.
            GetResourceWithID(activeRecipe.mResult.mIdResult,
            activeRecipe.mResult.mIngredientType).idQualityLevel];
    }

    /// <summary>
    /// Toggles the creature info popup. The resource is read as a creature and cast to
    /// CraftingCreature.
    /// </summary>
    public void OnInfoButtonClicked()
    {
        if (CreatureInfo.isPopupActive)
            CreatureInfo.CleanupInfo();
        else CreatureInfo.InitCreatureInfo((CraftingCreature)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID
                                             (activeRecipe.mResult.mIdResult, CRAFTING_INGREDIENT_TYPE.
                                             CRAFTING_INGREDIENT_TYPE_CREATURE));
    }

    public void OnInfoButtonPushed()
    {
        // The localized text key is "ResourceInfo" followed by the result ID.
        InfoManager.ShowInfo(Localization.Get("ResourceInfo" + activeRecipe.mResult.mIdResult.ToString()),
            Localization.Get("CraftResourceInfoHeader"));
    }

    /// <summary>
    /// Crafts the largest possible count in one request.
    /// </summary>
    public void OnFuseMaxButtonClicked()
    {
        countOfLastCraft = CreatureMaxCraftable(activeRecipe);
        CraftRecipe();
    }

    /// <summary>
    /// The count comes from the pressed button. Any open info popup is closed first.
    /// </summary>
    public void OnFuseButtonPushed(int count)
    {
        countOfLastCraft = count;

        CreatureInfo.CleanupInfo();
        CraftRecipe();
    }
     /// <summary>
     /// Sends one craft request and updates local state before any reply. It hides child particle
     /// systems, sends the request, starts the reveal coroutine, updates counts, deducts the cost,
     /// grants first-craft XP and redraws the fusion panel.
     /// </summary>
     void CraftRecipe()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            p.gameObject.SetActive(false);

        resourceIcon.color = Color.white;
        resourceIconClone.color = Color.white;
        resourceIconClone2.color = Color.white;
        resourceIconClone3.color = Color.white;
        resourceIconClone4.color = Color.white;
        resourceBackground.color = Color.white;
        MainMenuManager.EndGlowing(MAINMENUBUTTONGLOW.LAB);
        // The request carries the creature's set ID and the count cast to a byte, so the count has
        // to stay within 0 to 255.
        int SetIdForCreature = RPC_LS_ClientDatabaseInit.instance.GetColorAndSetIDForCreature(activeRecipe.mResult.mIdResult).Value;
        RPC_CS_Craft craft = new RPC_CS_Craft(RPC_LS_ClientDatabaseInit.instance.playerData.playerId,
            RPC_CRAFTING_TYPE.CRAFTING_TYPE_RESOURCE, (uint)SetIdForCreature, activeRecipe, (byte)countOfLastCraft);

        LIVE_TCP_Connection_CS.instance.SendToCS(craft);

        string category = "Creature";
        string eventName = "Crafting";

        // The analytics event always records Creature as 1, whatever the count.
        Dictionary<string, object> target = new Dictionary<string, object>();
        target.Add(category, (1));

        Analytics.CustomEvent(eventName, target);


        // The current count is read before ChangeCount so it is the pre-craft value. _notCrafted
        // still holds its pre-craft value here because it is cleared further down.
        StartCoroutine(OnCraftReceivedCoroutine(countOfLastCraft, RPC_LS_ClientDatabaseInit.instance.
            getResourceCountFromID(craft._recipe.mResult.mIdResult, craft._recipe.mResult.mIngredientType), _notCrafted));

        RPC_LS_ClientDatabaseInit.instance.ChangeCount(craft);

        //currency change localy until request comes back through

        int costCurrency = _notCrafted ? activeRecipe.mFirstTimeCount * countOfLastCraft : 
            activeRecipe.GetIngredientForSlot(0).mCount * countOfLastCraft;

        // Cost is the first-time price or slot 0's price, times the count. For example, a price of
        // 20 with a count of 3 deducts 60 from slot 0's currency.
        RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID
        (activeRecipe.GetIngredientForSlot(0).mIdResult).AddCount(-costCurrency, false);

        
        // The on-screen balance is refreshed only when the spent currency is the crafting-color
        // currency the controller shows, which is the color index plus 3.
        if (activeRecipe.GetIngredientForSlot(0).mIdResult == (int)
            DeckCustomizationPage.activeCraftingColor + 3)
        {
            _currencyController.SetCurrency(activeRecipe.GetIngredientForSlot(0).mIdResult,
                RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID
                (activeRecipe.GetIngredientForSlot(0).mIdResult).mCurrent);
        }

        // The first craft of a creature grants type-specific XP scaled by its tier multiplier and
        // flies the level 1 XP value on screen. The flag is cleared so later crafts use regular
        // pricing.
        if (_notCrafted)
        {
            _notCrafted = false;
            uint tier = (uint)RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(_fusionData.creature.id).Value;
            ushort xp = XpManager.GetXpFromCreature(_fusionData, 1, false, false);
            switch (_fusionData.creature.creatureType)
            {
                case CREATURE_TYPE.CREATURE_TYPE_MINION:
                    XpManager.AddXp(EXP_SOURCES.CRAFTING_FIRST_MINION, XP_CLIENT_SRC.CRAFTING, XpManager.GetMultiplierByTier(tier), false);
                    break;
                case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                    XpManager.AddXp(EXP_SOURCES.CRAFTING_FIRST_MONSTER, XP_CLIENT_SRC.CRAFTING, XpManager.GetMultiplierByTier(tier), false);
                    break;
                case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                    XpManager.AddXp(EXP_SOURCES.CRAFTING_FIRST_CHAMPION, XP_CLIENT_SRC.CRAFTING, XpManager.GetMultiplierByTier(tier), false);
                    break;
            }
            _flyingXp.gameObject.SetActive(true);
            _flyingXp.value = xp;
            _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
        }

        // Redraws fusion data for the crafted result, now that ChangeCount has applied the craft
        // locally.
        InitFusionData(FusionMaster.GetCreatureFusionData(craft._recipe.mResult.mIdResult, -1));

    }

    /// <summary>
    /// Static helper that asks a CraftableChecker built for one craft for the IDs of the last count
    /// creatures.
    /// </summary>
    public static List<int> IDsOfLastCreatures(Recipe r, int count = 1)
    {
        return new CraftableChecker(r, 1).GetIDsOfLastCreatures(count);
    }

    /// <summary>
    /// The checker is built with the requested count, and the same count and the first-time flag
    /// are passed to the check.
    /// </summary>
    public bool CreatureCraftable(Recipe r, int count = 1, bool firstTime = false)
    {
        CraftableChecker checker = new CraftableChecker(r, count);
        return checker.IsRecipeCraftable(count, firstTime);
    }

    /// <summary>
    /// Builds a checker for one craft and returns how many crafts it allows. InitIngredients
    /// compares the result with 5 and CraftRecipe sends it as the count.
    /// </summary>
    public int CreatureMaxCraftable(Recipe r)
    {
        CraftableChecker checker = new CraftableChecker(r, 1);
        return checker.HowMuchIsCraftable();
    }

    /// <summary>
    /// Static, so it can be used without a page instance. The checker is built for one craft and
    /// only the check receives count.
    /// </summary>
    public static bool ResourceCraftable(Recipe r, int count = 1)
    {
        CraftableChecker checker = new CraftableChecker(r, 1);
        return checker.IsRecipeCraftable(count);
    }
}
