/*
 * Builds the crafting grid for the active crafting color and type. Init picks the background and
 * the back target, looks up the color's sets, clamps the set index, shows three currencies and
 * starts InitializeLayout. That coroutine hides every recipe slot and waits for the set's sprite
 * bundle. It then places each recipe into a four-column grid by its ranking and fills in sprites
 * and counts. The static activeSetID and previousPageDeckSelection carry state between pages, and
 * SetActiveSetIdByDeckId can set the index ahead of Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class CraftResourcePage : BaseMenuPage<CraftResourcePage>, IPage
{
	[SerializeField]
	CurrencyViewController _currencyController;

	public List<HorizontalOrVerticalLayoutGroup> rowHolders = new List<HorizontalOrVerticalLayoutGroup>();
	public CraftingRecipe championIcon;
	public ChampionStatsView championStatsView;

	public List<Sprite> ringRarities = new List<Sprite>();
	public Sprite fusionNoCreatureBackground;
	public Sprite fusionNormalBackground;
	public Sprite fusionGlowBackground;
	public Text header;
	public static CraftingSet activeSet;
	public static int activeSetID = 1;
	CraftingSetColor localColor;
	[SerializeField]
	private Image _background;

	public static bool previousPageDeckSelection;

	protected override void Init()
	{
		var iconNumber = (int)DeckSelectionPage.activeCraftingColor + 3;
		_background.sprite = Resources.Load<Sprite>("FL_Background_" + iconNumber);

		CraftingCreatures.activeRecipe = null;
		// The back target depends on a flag that OnLoadPreviousPage clears, so it only holds for
		// one visit.
		if (previousPageDeckSelection)
			previousPage = new PreviousPageValues("deckselection.core", "DeckSelectionPage");
		else
			previousPage = new PreviousPageValues("mainmenucrafting.core", "CraftingLandingPage");

		localColor = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID((int)DeckSelectionPage.activeCraftingColor,DeckSelectionPage.activeCraftingType);
		// Without a color entry, Init returns early and neither the currencies nor the layout are
		// built.
		if (localColor == null)
		{
			Debug.LogError("No Set available for color: " + DeckSelectionPage.activeCraftingColor.ToString());
			return;
		}

		// An index left over from another color can be out of range, so it falls back to the first
		// set: with 3 sets, index 3 becomes 0.
		if (activeSetID >= localColor.craftingSets.Count)
			activeSetID = 0;

		// Currencies 1 and 2 are always shown; only the third depends on the color.
		_currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent );
		_currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent );
		_currencyController.SetCurrency((int)DeckSelectionPage.activeCraftingColor + 3, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)DeckSelectionPage.activeCraftingColor + 3).mCurrent );

		StartCoroutine(InitializeLayout());
	}

	public void BackToPreviousPage()
	{
		LoadPreviousPage();
	}

	protected override void OnLoadPreviousPage()
	{
		// The flag is reset before the base navigates, so the next entry defaults to the landing
		// page as its back target.
		previousPageDeckSelection = false;
		base.OnLoadPreviousPage();
	}

	protected override void CleanUp()
	{
		
	}

	public static void SetActiveSetIdByDeckId(int id)
	{
		// This local shadows the field and is looked up fresh, so the method works even when no
		// page instance is initialized.
		CraftingSetColor localColor = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID((int)DeckSelectionPage.activeCraftingColor,DeckSelectionPage.activeCraftingType);
		// It stores the list index of the matching set, not its setID. If no set matches,
		// activeSetID keeps its previous value.
		for (int i = 0; i < localColor.countSets; i++)
		{
			if (	localColor.craftingSets[i].setID == id)
			{
				activeSetID = i;
				break;
			}
		}
	}

	IEnumerator InitializeLayout()
	{
		// activeSet is static, so other code can read the set that is currently shown.
		activeSet = localColor.craftingSets[activeSetID];

		header.text = Localization.Get("SetName" + activeSet.setID.ToString());
		CreatureFusionData fusionData = new CreatureFusionData();
		// Every slot is hidden first, so slots that get no recipe in this set stay hidden.
		for (int i = 0; i < this.rowHolders.Count; i++)
		{
			for (int j = 0; j < this.rowHolders [i].GetComponent<CraftingRecipeHolder>().receipts.Count; j++)
			{
				this.rowHolders [i].GetComponent<CraftingRecipeHolder>().receipts[j].SetActive(false, fusionData, null);
			}
		}

		SpriteHolder spriteHolder = null;
		// The coroutine waits here until the bundle callback has set spriteHolder, which every
		// sprite lookup below needs.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(
			RPC_LS_ClientDatabaseInit.instance.getABStringFromids(
				localColor.craftingColorID,
				activeSetID,
				DeckSelectionPage.activeCraftingType,false),
			RPC_LS_ClientDatabaseInit.instance.getABPrefabFromids(
				localColor.craftingColorID,
				activeSetID,DeckSelectionPage.activeCraftingType,false),
				(result) => {
					spriteHolder = result.GetComponent<SpriteHolder>();
		}, false));
		// The bundle is registered for unloading under the same name it was loaded with.
		AddAssetbundleToUnloadList(RPC_LS_ClientDatabaseInit.instance.getABStringFromids(
			localColor.craftingColorID,
			activeSetID,
			DeckSelectionPage.activeCraftingType,false));

		for (int i = 0; i < localColor.craftingSets[activeSetID].receipts.Count; i++)
		{
			// Ranking maps to the grid as row = ranking / 4 and column = ranking % 4, so ranking 6
			// goes to row 1, column 2.
			int rowIndex = localColor.craftingSets[activeSetID].receipts[i].mRanking / 4;
			int columnIndex = localColor.craftingSets[activeSetID].receipts[i].mRanking % 4;

			// For creature crafting, ranking 16 is the champion, shown in its own icon and stats
			// view. continue keeps it out of the grid, whose row 4 would otherwise be used.
			if (localColor.craftingSets[activeSetID].receipts[i].mRanking == 16 && DeckSelectionPage.activeCraftingType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
			{
				fusionData = FusionMaster.GetCreatureFusionData(localColor.craftingSets[activeSetID].receipts[i].mResult.mIdResult,-1);
				championIcon.icon.sprite = spriteHolder.GetSpriteWithID(localColor.craftingSets[activeSetID].receipts[i].mResult.mIdResult );
				championIcon.SetActive(true, fusionData, localColor.craftingSets[activeSetID].receipts[i]);
				// The count shows "MAX" once fusion is maxed, or else "available / needed". The
				// level text stays blank at level 0.
				championIcon.count.text = fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED ? "MAX" : fusionData.DuplicatesAvailable + " / " + fusionData.DuplicatesNeeded;
				championIcon.levelText.text = fusionData.Level > 0 ? fusionData.Level.ToString() : string.Empty;
				// A level above 0 enables the stats view and white count text; level 0 disables it
				// and uses black.
				if (fusionData.Level > 0)
				{
					championStatsView.setEnabled = true;
					championIcon.count.color = Color.white;
				}
				else
				{
					championStatsView.setEnabled = false;
					championIcon.count.color = Color.black;
				}

				championStatsView.fusionData = fusionData;
				continue;
			}

			this.rowHolders [rowIndex].GetComponent<CraftingRecipeHolder>().receipts[columnIndex].icon.sprite = spriteHolder.GetSpriteWithID(localColor.craftingSets[activeSetID].receipts[i].mResult.mIdResult );

			// Non-resource results use fusion data for their counts. Resources show the held
			// amount from the client database instead.
			if (localColor.craftingSets[activeSetID].receipts[i].mResult.mIngredientType != CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_RESOURCE)
			{
				fusionData = FusionMaster.GetCreatureFusionData(localColor.craftingSets[activeSetID].receipts[i].mResult.mIdResult,-1);
				this.rowHolders [rowIndex].GetComponent<CraftingRecipeHolder>().receipts[columnIndex].icon.SetNativeSize();
				this.rowHolders [rowIndex].GetComponent<CraftingRecipeHolder>().receipts[columnIndex].count.text = fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED ? "MAX" : fusionData.DuplicatesAvailable + " / " + fusionData.DuplicatesNeeded;
				this.rowHolders [rowIndex].GetComponent<CraftingRecipeHolder>().receipts[columnIndex].levelText.text = fusionData.Level > 0 ? fusionData.Level.ToString() : string.Empty;
			}
			else
			{	
				int counter = RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(localColor.craftingSets[activeSetID].receipts[i].mResult.mIdResult , localColor.craftingSets[activeSetID].receipts[i].mResult.mIngredientType);     
				// A lookup result of -1 is shown as 0.
				if (counter == -1)
					counter = 0;
				this.rowHolders [rowIndex].GetComponent<CraftingRecipeHolder>().receipts[columnIndex].count.text = counter.ToString();
			}
			
			this.rowHolders [rowIndex].GetComponent<CraftingRecipeHolder>().receipts[columnIndex].SetActive(true, fusionData, localColor.craftingSets[activeSetID].receipts[i]);
		}
	}
}
