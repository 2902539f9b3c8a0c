/*
 * Deck picker page: the player chooses a color from slider buttons, then a deck within that color,
 * and sees the deck's champion stats and its recipe grid. Init restores the saved color and deck
 * from ObscuredPrefs and starts InitializeSlider, which downloads three sprite holders before
 * InitializeLayout fills every DeckHolder from the color's crafting set data. SelectedDeck toggles
 * selection, fills the header and champion panel, and starts InitializeCreatures to place the
 * set's recipes. The sprite holders must be loaded before InitializeLayout or SelectedDeck run.
 * The static color and type fields are read by other pages, including CraftingPageBase.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class DeckCustomizationPage : BaseMenuPage<DeckCustomizationPage>, IPage  {
    /// <summary>
    /// Static so other pages can read it, for example CraftingPageBase when picking its background.
    /// It is written by InitializeLayout, SelectedDeck, LoadStoryPage and OnCraftingButton.
    /// </summary>
    public static SET_COLOR activeCraftingColor;
    /// <summary>
    /// Copied from the selected deck when leaving for the story or crafting page;
    /// GetIngredientToken reads it.
    /// </summary>
    public static CRAFTING_INGREDIENT_TYPE activeCraftingType                           = default(CRAFTING_INGREDIENT_TYPE);

    [SerializeField]
    private CurrencyViewController  _currencyController                                 = null;
    [SerializeField]
    private List<HorizontalLayoutGroup> _rowHolder                                      = new List<HorizontalLayoutGroup> ();
    [SerializeField]
    private List<SliderElement>     _colorButtons                                       = new List<SliderElement>();
    [SerializeField]
    private CraftingSetColor        _selectedSet                                        = null;
    /// <summary>
    /// Color currently shown by the page. Init overwrites this default from prefs, and
    /// UpdateCurrencyControllerByColor offsets it to find the color's currency.
    /// </summary>
    private int                     _activeColorSetID                                   = 1;
    /// <summary>
    /// Null until the first selection. After that it holds the Clone() of the last deck passed to
    /// SelectedDeck, and is compared by deckId.
    /// </summary>
    private Deck                    _selectedDeck                                       = null;
    [SerializeField]
    private SpriteHolder            _deckIcons                                          = null;
    [SerializeField]
    private SpriteHolder            _colorHeaderBackgrounds                             = null;
    [SerializeField]
    private SpriteHolder            _creatureChampionSprites                            = null;
    /// <summary>
    /// Not serialized; filled from the asset bundle in InitializeSlider and used for both header
    /// images.
    /// </summary>
    private SpriteHolder            _headerSprites                                      = null;
    public Sprite                   fusionNoCreatureBackground                          = null;
    public Sprite                   fusionNormalBackground                              = null;
    public Sprite                   fusionGlowBackground                                = null;
    [SerializeField]
    private Image                   _storyButton                                        = null;
    [SerializeField]
    private Image                   _championHeaderImage                                = null;
    [SerializeField]
    private Image                   _fightlingMinionHeaderImage                         = null;
    [SerializeField]
    private Text                    _currentActiveHealthLabel                           = null;
    [SerializeField]
    private Text                    _currentActiveHealthMultiplierLabel                 = null;
    [SerializeField]
    private Text                    _currentActiveDamageMultiplierLabel                 = null;
    [SerializeField]
    private Image                   _setIcon                                            = null;
    [SerializeField]
    private Text                    _setName                                            = null;
    [SerializeField]
    private Text                    _deckInformationText                                = null;
    [SerializeField]
    private CraftingRecipe          _champion                                           = null;
    /// <summary>
    /// Fusion data of the selected deck's champion; drives the champion panel and the HP and
    /// multiplier labels.
    /// </summary>
    private CreatureFusionData      _fusionData                                         = null;
    /// <summary>
    /// Stays true until the first InitializeLayout call has restored the selection saved in prefs.
    /// </summary>
    private bool                    _init                                               = true;
    /// <summary>
    /// Recipe rows. InitializeCreatures addresses cells as ranking / 4 and ranking % 4, so each
    /// row's CraftingRecipeHolder is indexed with cells 0 to 3.
    /// </summary>
    public List<HorizontalOrVerticalLayoutGroup> rowHolders                             = new List<HorizontalOrVerticalLayoutGroup>();
    private static float            _currentScrollRectPosY                              = 0f;
    private ScrollRect              _scrollRect                                         = null;
    /// <summary>
    /// Set when InitializeLayout re-selects the deck that is already selected, so that SelectedDeck
    /// keeps it selected instead of toggling it off.
    /// </summary>
    private bool                    _forceSelection                                     = false;

	protected override void Init () {
        previousPage            = new PreviousPageValues("gamemenu.core", "RadarPage");
        // The handler is removed again in CleanUp.
        SliderElement.eventSelectColorButton += OnSelectColorButton;
        SliderManager.sliderAnimations.AddRange(_colorButtons);

        // If either key is missing, both are reset together, so the color and deck ids read below
        // always come as a pair.
        if (!ObscuredPrefs.HasKey("DeckColorId") || !ObscuredPrefs.HasKey("DeckId"))
        {
            ObscuredPrefs.SetInt("DeckColorId", 2);
            ObscuredPrefs.SetInt("DeckId", 18);
        }
        _activeColorSetID       = ObscuredPrefs.GetInt("DeckColorId");
        _selectedSet            = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID(_activeColorSetID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);
        // Currencies 1 and 2 are shown whatever the color; the color-specific currency is set
        // later in InitializeLayout.
        _currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
        _currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);

        MainMenuHolder.Instance.ActivateButtons(true);
        MainMenuHolder.Instance.SetHolderActive(true);

        // Runs as a coroutine because the slider waits on asset bundle downloads.
        StartCoroutine(InitializeSlider());
    }

    /// <summary>
    /// The color-specific currency id is the color id plus 3; for example, color 2 shows currency
    /// 5.
    /// </summary>
    private void UpdateCurrencyControllerByColor() {
        _currencyController.SetCurrency(_activeColorSetID + 3, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(_activeColorSetID + 3).mCurrent);
    }

    /// <summary>
    /// Saves the selection so the next Init restores it. This needs a selected deck: if
    /// _selectedDeck is null, the first line throws. The color stored in prefs comes from the deck,
    /// while activeCraftingColor comes from the active color id.
    /// </summary>
    public void LoadStoryPage() {
        ObscuredPrefs.SetInt("DeckColorId", _selectedDeck.deckColor);
        ObscuredPrefs.SetInt("DeckId", _selectedDeck.deckId);
        activeCraftingType      = _selectedDeck.ingredientType;
        activeCraftingColor     = (SET_COLOR)_activeColorSetID;

        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.STORY);
    }

    /// <summary>
    /// Each download is awaited in turn, and its callback stores a sprite holder. Only after all
    /// three are loaded are the color buttons marked and the layout built, because InitializeLayout
    /// and SelectedDeck read these holders.
    /// </summary>
    private IEnumerator InitializeSlider() {
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CraftingSliderIcons", (result) => {
            _deckIcons = result.GetComponent<SpriteHolder>();
        }, true));

        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("creaturechampionsprites.core", "CreatureChampionSprites", (result) => {
            _creatureChampionSprites = result.GetComponent<SpriteHolder>();
        }, true));

        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "DeckCustomizationHeaders", (result) => {
            _headerSprites = result.GetComponent<SpriteHolder>();
        }, true));

        // Registers both bundles with the base page's unload list.
        AddAssetbundleToUnloadList("craftresources.core");
        AddAssetbundleToUnloadList("creaturechampionsprites.core");

        // Marks only the button whose id matches the active color; every other button is
        // deselected.
        for (int i = 0; i < _colorButtons.Count; i++) {
            _colorButtons[i].isSelected = _colorButtons[i].id == _activeColorSetID;
        }
        // false: no first deck is picked, so the deck saved in prefs can be restored instead.
        InitializeLayout(false);
    }

    /// <summary>
    /// Linear search through every row's DeckHolder. Returns the first deck with a matching deckId,
    /// or null if none matches.
    /// </summary>
    private Deck GetDeckById(int deckId) {
        for (int i = 0; i < _rowHolder.Count; i++) {
            DeckHolder deckHolder = _rowHolder[i].GetComponent<DeckHolder>();
            for (int j = 0; j < deckHolder.decks.Count; j++) {
                if (deckHolder.decks[j].deckId == deckId) {
                    return deckHolder.decks[j];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds every deck cell for the active color, then re-applies a selection. The flat index i
    /// * count + j assumes all rows hold as many decks as the current one; with 3 decks per row,
    /// row 1 slot 2 reads craftingSets[5].
    /// </summary>
    private void InitializeLayout(bool selectFirst) {
        _selectedSet            = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID(_activeColorSetID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);
        activeCraftingColor     = (SET_COLOR)_activeColorSetID;
        UpdateCurrencyControllerByColor();

        for (int i = 0; i < _rowHolder.Count; i++) {
            DeckHolder deckHolder           = _rowHolder[i].GetComponent<DeckHolder>();
            for (int j = 0; j < deckHolder.decks.Count; j++) {
                int index = (i * deckHolder.decks.Count) + j;

                // A deck whose own id is greater than the color's countSets gets no set data; it
                // shows progress 100 and its slot number instead.
                if (deckHolder.decks[j].id > _selectedSet.countSets) {
                    deckHolder.decks[j].progress = 100;
                    deckHolder.decks[j].SlotNumberActive = true;
                } else {
                    deckHolder.decks[j].IsSomethingFusable   = false;
                    // The champion is looked up by set id and used only for its sprite here.
                    CraftingCreature champion           = RPC_LS_ClientDatabaseInit.instance.getChampion(_selectedSet.craftingSets[index].setID);

                    deckHolder.decks[j].deckId               = _selectedSet.craftingSets[index].setID;
                    deckHolder.decks[j].deckColor            = _selectedSet.craftingColorID;
                    deckHolder.decks[j].ingredientType       = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE;
                    deckHolder.decks[j].SlotNumberActive     = false;
                    deckHolder.decks[j].championSprite       = _creatureChampionSprites.GetSpriteWithID(champion.id);
                    int progress                        = RPC_LS_ClientDatabaseInit.instance.getPercentForSetId(_selectedSet.craftingSets[index].setID);

                    deckHolder.decks[j].progress             = progress;
                    deckHolder.decks[j].selected             = false;

                    // The assignment happens at j == 0 in every row, so when selectFirst is true
                    // the first deck of the last row filled here is the one kept.
                    if (selectFirst && j == 0) {
                        _selectedDeck = deckHolder.decks[j];
                    }
                }
            }
        }

        // Prefs always hold both keys after Init, so on the first call this branch runs. The saved
        // deck is restored only if its color matches the shown color, but _init is cleared either
        // way.
        if (_init && ObscuredPrefs.HasKey("DeckColorId") && ObscuredPrefs.HasKey("DeckId")) {
            if (ObscuredPrefs.GetInt("DeckColorId") == _activeColorSetID) {
                if (_selectedDeck == null) {
                    SelectedDeck(GetDeckById(ObscuredPrefs.GetInt("DeckId")));
                } else {
                    SelectedDeck(_selectedDeck);
                }
            }


            _init = false;
        } else if (_selectedDeck && _selectedDeck.deckColor == _activeColorSetID) {
            _forceSelection = true;
            SelectedDeck(_selectedDeck);
        }
    }

    /// <summary>
    /// Returns true as soon as any recipe result of the set at the given index has FUSABLE status,
    /// and false when the set has no recipes.
    /// </summary>
    private bool IsSomethingFusable(int index) {
        for (int i = 0; i < _selectedSet.craftingSets[index].receipts.Count; i++) {
            CreatureFusionData creatureFusionData = FusionMaster.GetCreatureFusionData(_selectedSet.craftingSets[index].receipts[i].mResult.mIdResult);
            if (creatureFusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Taps on the color already shown are ignored. Any other color updates the buttons and
    /// rebuilds with its first deck selected.
    /// </summary>
    private void OnSelectColorButton(int id) {
        if (id != _activeColorSetID) {
            _activeColorSetID = id;
            for (int i = 0; i < _colorButtons.Count; i++) {
                _colorButtons[i].isSelected = _colorButtons[i].id == _activeColorSetID;
            }
            InitializeLayout(true);
        }
    }

    /// <summary>
    /// Selection toggle. With no previous deck, the new deck is selected. A different deckId moves
    /// the selection. The same deckId flips the stored state, unless _forceSelection is set; for
    /// example, tapping deck 5 twice selects it and then shows the hint. A clone is stored in both
    /// branches.
    /// </summary>
    public void SelectedDeck(Deck selectedDeck) {
        if (_selectedDeck != null) {
            if (selectedDeck.deckId == _selectedDeck.deckId) {
                if (_forceSelection) {
                    _forceSelection = false;
                    selectedDeck.selected = true;
                } else {
                    selectedDeck.selected = !_selectedDeck.selected;
                }
            } else {
                _selectedDeck.selected = false;
                selectedDeck.selected = true;
            }
        } else {
            selectedDeck.selected = true;
        }

        if (selectedDeck.selected) {
            _selectedDeck = selectedDeck.Clone();

            _deckInformationText.alignment = TextAnchor.MiddleLeft;
            _deckInformationText.text = Localization.Get("DECK_INFO_" + _selectedDeck.deckId);
		
            _setName.text = Localization.Get("SetName" + _selectedDeck.deckId).ToUpper();
            // A new Material is created from the current one, so coloring it leaves the original
            // material unchanged. The color is indexed by the deck color.
            _setName.material = new Material(_setName.material) {color = SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[_selectedDeck.deckColor] };

            _setIcon.sprite = _deckIcons.GetSpriteWithID(_selectedDeck.deckId);

            activeCraftingColor = (SET_COLOR)_selectedDeck.deckColor;

            // Both header images use the same sprite, chosen by the color id.
            _championHeaderImage.sprite = _headerSprites.GetSpriteWithID((int)activeCraftingColor);
            // Progress 0 to 100 becomes the fill amount. For example, 40 gives 0.4 and leaves the
            // button disabled; the button is enabled only at 100 or more.
            _storyButton.fillAmount = selectedDeck.progress / 100f;
            _storyButton.GetComponent<Button>().enabled = (selectedDeck.progress >= 100)  ;
            _fightlingMinionHeaderImage.sprite = _headerSprites.GetSpriteWithID((int)activeCraftingColor);

            CraftingCreature champion = RPC_LS_ClientDatabaseInit.instance.getChampion(_selectedDeck.deckId);
            _fusionData = FusionMaster.GetCreatureFusionData(champion.id);
            _champion.icon.sprite = _creatureChampionSprites.GetSpriteWithID(champion.id);
            _champion.icon.enabled = true;
            // Shows MAX for a maxed champion, otherwise available over needed, such as "3 / 5".
            // The level stays empty unless it is above 0.
            _champion.count.text = _fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED ? "MAX" : _fusionData.DuplicatesAvailable + " / " + _fusionData.DuplicatesNeeded;
            _champion.levelText.text = _fusionData.Level > 0 ? _fusionData.Level.ToString() : string.Empty;
            _champion.SetActive(true, _fusionData, RPC_LS_ClientDatabaseInit.instance.laborData.GetRecipeFromResultID(champion.id, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE));

            _currentActiveHealthLabel.text = FusionMaster.GetDeckHP(_fusionData).ToString();
            _currentActiveHealthMultiplierLabel.text = "x" + _fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP);
            _currentActiveDamageMultiplierLabel.text = "x" + _fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG);

            // The recipe grid is filled asynchronously, after the set's sprite bundle downloads.
            StartCoroutine(InitializeCreatures(_selectedDeck.deckId));
        } else {
            _selectedDeck = selectedDeck.Clone();
            _deckInformationText.alignment = TextAnchor.MiddleCenter;
            _deckInformationText.text = Localization.Get("DECK_INFO_HINT");
        }
    }

    public void OnSwipeChangeViaButton(int cellChange) {
        // The coroutine is started on the SliderManager instance rather than on this page.
        SingletonMonobehaviour<SliderManager>.Instance.StartCoroutine(SingletonMonobehaviour<SliderManager>.Instance.ChangeActiveSlider(cellChange));
    }

    public void BackToPreviousPage() {
        LoadPreviousPage();
    }

    /// <summary>
    /// Moves the tutorial from step 3 to 4 and leaves any other value unchanged. It then persists
    /// the selection and hands the type, color and set to DeckSelectionPage and CraftResourcePage.
    /// Like LoadStoryPage, it needs _selectedDeck to be set.
    /// </summary>
    public void OnCraftingButton() {
        if (ObscuredPrefs.GetInt("TutorialGameLoop") == 3) {
            ObscuredPrefs.SetInt("TutorialGameLoop", 4);
        }

        ObscuredPrefs.SetInt("DeckColorId", _selectedDeck.deckColor);
        ObscuredPrefs.SetInt("DeckId", _selectedDeck.deckId);

        activeCraftingType                               = _selectedDeck.ingredientType;
        activeCraftingColor                              = (SET_COLOR)_activeColorSetID;
        DeckSelectionPage.activeCraftingType             = activeCraftingType;
        DeckSelectionPage.activeCraftingColor            = activeCraftingColor;
        CraftResourcePage.SetActiveSetIdByDeckId(_selectedDeck.deckId);
        CraftResourcePage.previousPageDeckSelection      = true;
    }

    /// <summary>
    /// The setId parameter is reused: the loop swaps it for the set's position within its color. If
    /// no set matches, the original id is kept. That position, not the id, selects the sprite
    /// bundle below.
    /// </summary>
    private IEnumerator InitializeCreatures(int setId) {
        CraftingSet activeSet           = RPC_LS_ClientDatabaseInit.instance.laborData.GetSetBy(setId);
        CraftingSetColor setColor       = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID(_selectedDeck.deckColor, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);

        for (int i = 0; i < setColor.countSets; i++) {
            if (setColor.craftingSets[i].setID == setId) {
                setId = i;
                break;
            }
        }
        CreatureFusionData fusionData = new CreatureFusionData();
        // Set Loading Placeholder
        for (int j = 0; j < rowHolders.Count; j++) {
            for (int k = 0; k < rowHolders[j].GetComponent<CraftingRecipeHolder>().receipts.Count; k++) {
                rowHolders[j].GetComponent<CraftingRecipeHolder>().receipts[k].SetActive(false, fusionData);
            }
        }
        SpriteHolder sh = null;
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(RPC_LS_ClientDatabaseInit.instance.getABStringFromids(_selectedDeck.deckColor, setId, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), RPC_LS_ClientDatabaseInit.instance.getABPrefabFromids(_selectedDeck.deckColor, setId, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), (result) => {
            sh = result.GetComponent<SpriteHolder>();
        }, false));
        AddAssetbundleToUnloadList(RPC_LS_ClientDatabaseInit.instance.getABStringFromids(_selectedDeck.deckColor, setId, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE));

        for (int i = 0; i < activeSet.receipts.Count; i++) {
            // Ranking maps onto the 4-wide grid; for example, ranking 6 lands in row 1, cell 2.
            // Ranking 16 would map to row 4, cell 0 and is skipped.
            int rowId = activeSet.receipts[i].mRanking / 4;
            int cellId = activeSet.receipts[i].mRanking % 4;
            if (activeSet.receipts[i].mRanking == 16) {
                continue;
            }
            rowHolders[rowId].GetComponent<CraftingRecipeHolder>().receipts[cellId].icon.sprite = sh.GetSpriteWithID(activeSet.receipts[i].mResult.mIdResult);
            // Non-resource results show their fusion count and level. Resource results show the
            // stored count, with -1 turned into 0. Resource cells receive whatever fusionData was
            // last assigned: the empty placeholder, or the previous creature's data.
            if (activeSet.receipts[i].mResult.mIngredientType != CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE) {
                fusionData = FusionMaster.GetCreatureFusionData(activeSet.receipts[i].mResult.mIdResult);
                rowHolders[rowId].GetComponent<CraftingRecipeHolder>().receipts[cellId].count.text = fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED ? "MAX" : fusionData.DuplicatesAvailable + " / " + fusionData.DuplicatesNeeded;
                rowHolders[rowId].GetComponent<CraftingRecipeHolder>().receipts[cellId].levelText.text = fusionData.Level > 0 ? fusionData.Level.ToString() : string.Empty;
            } else {
                int resCount = RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(activeSet.receipts[i].mResult.mIdResult, activeSet.receipts[i].mResult.mIngredientType);
                resCount = resCount == -1 ? 0 : resCount;
                rowHolders[rowId].GetComponent<CraftingRecipeHolder>().receipts[cellId].count.text = resCount.ToString();
            }
            rowHolders[rowId].GetComponent<CraftingRecipeHolder>().receipts[cellId].SetActive(true, fusionData, activeSet.receipts[i]);
        }
    }

    /// <summary>
    /// Returns "Creature" only for the creature type, and "Res" for every other type.
    /// </summary>
    public static string GetIngredientToken() {
        return activeCraftingType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE ? "Creature" : "Res";
    }

    /// <summary>
    /// Removes the handler added in Init, so the static event no longer calls into this page.
    /// </summary>
    protected override void CleanUp() {
        SliderElement.eventSelectColorButton -= OnSelectColorButton;
    }
}
