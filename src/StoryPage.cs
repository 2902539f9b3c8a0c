/*
 * Shows the story page for the clan of the chosen deck, using deck and color ids read from
 * obscured player prefs. Init sets the back target, hides the main menu holder, fills the currency
 * display and the localized texts, and then starts InitSprites. InitSprites fills the images one
 * after another from Resources and from asset bundles. Every sprite lookup there keys on the two
 * ids, so they are stored in fields first. Start forces one layout pass on the close button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StoryPage : BaseMenuPage<StoryPage>, IPage
{
	[SerializeField]
	private CurrencyViewController _currencyController;

	[SerializeField]
	private Image _clanBackground;

	[SerializeField]
	private Image _clanChampion;

	[SerializeField]
	private Image _clanIcon;

	private SpriteHolder _deckIcons;

	[SerializeField]
	private Image _clanHeader;

	[SerializeField]
	private Text _clanName;

	[SerializeField]
	private Text _storyText;

	[SerializeField]
	private RectTransform _list;

	[SerializeField]
	private RectTransform _closeButtonTransform;

	/// <summary>
	/// Deck id from prefs; it selects the champion, the clan icon and the localization keys.
	/// </summary>
	private int _deckId;

	/// <summary>
	/// Color id from prefs; it selects the background, the header sprite and the third currency
	/// shown.
	/// </summary>
	private int _colorId;

	protected override void Init()
	{
		base.previousPage = new PreviousPageValues("deckcustomization.core", "DeckCustomizationPage");
		MainMenuHolder.Instance.SetHolderActive(false);
		_deckId = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckId");
		_colorId = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckColorId");
		// The ids are already set here because StartCoroutine runs InitSprites at once up to its
		// first yield, and that step uses both ids.
		StartCoroutine(InitSprites());
		_currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
		_currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);
		// The third currency id is the color id offset by 3, so color id 2 shows currency 5.
		_currencyController.SetCurrency(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckColorId") + 3, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DeckColorId") + 3).mCurrent);
		// Both keys are built from the deck id: deck 4 reads "SetNameLong4" and "STORY_CLAN_4".
		// The name is upper-cased for display.
		_clanName.text = Localization.Get("SetNameLong" + _deckId.ToString()).ToUpper();
		_storyText.text = Localization.Get("STORY_CLAN_" + _deckId.ToString());
	}

	private void Start()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);
	}

	private IEnumerator InitSprites()
	{
		_clanBackground.sprite = Resources.Load<Sprite>("FL_Background_" + _colorId.ToString());
		int champid = RPC_LS_ClientDatabaseInit.instance.getChampion(_deckId).id;
		// The champion is the deck's champion. Its bundle and prefab names are looked up as a
		// creature resource, and the prefab's SpriteHolder gives the sprite with the champion's
		// id.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(champid, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true), RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(champid, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true), delegate(GameObject result)
		{
			_clanChampion.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(champid);
			_clanChampion.color = Color.white;
		}, false));
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CraftingSliderIconsWhite", delegate(GameObject result)
		{
			_deckIcons = result.GetComponent<SpriteHolder>();
		}, false));
		// This runs only after the yield above, so the download callback has already set the icon
		// holder.
		_clanIcon.sprite = _deckIcons.GetSpriteWithID(_deckId);
		_clanIcon.color = Color.white;
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "DeckCustomizationHeaders", delegate(GameObject result)
		{
			// The header sprite is picked by color id, not deck id.
			_clanHeader.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID(_colorId);
		}, true));
	}
}
