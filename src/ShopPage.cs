/*
 * Runs the in-game shop screen: after Init subscribes to network, store and UI events, it requests
 * shop data from the server and builds one list view per category once that data arrives. Each
 * view reports readiness through AreaOffersViewController.EventViewReady, and when every category
 * has reported, the loading overlay is hidden and the list slides into place. Selecting an offer
 * opens a confirmation dialog; in-game currencies are deducted locally and a buy RPC is sent,
 * while real-money offers go through ShopManager and are then validated by sending the receipt to
 * the server. Server buy replies lead to the rewards page, and CleanUp removes every subscription
 * that Init added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ShopPage : BaseMenuPage<ShopPage>, IPage
{
	/// <summary>
	/// Offer chosen in the last confirmation dialog; OnBuy, DoPayment and the non-package purchase
	/// path all read it, so it must be set before any of them run.
	/// </summary>
	private ShopOfferBase _selectedShopOffer;
	public ShopBase CurrentSelectedOffer { get; set; }

	[SerializeField]
	private CurrencyViewController _currencyController;

	[SerializeField]
	private GameObject _overlayHolder;

	[SerializeField]
	private GameObject _overlayTextHolder;

	[SerializeField]
	private GameObject _tutorialPopUp;

	[SerializeField]
	private Transform _listTransform;

	[SerializeField]
	private ScrollRect _scrollRect;

	/// <summary>
	/// Static copies of the serialized overlay objects, assigned in Init so the static toggles
	/// below can reach them; calling those toggles before Init has run dereferences null.
	/// </summary>
	private static GameObject _overlay;

	private static GameObject _overlayText;

	/// <summary>
	/// Replaced wholesale by OnGettingGoogleProducts; CreateCategories passes whatever list is held
	/// when it runs to every category view.
	/// </summary>
	private static List<GoogleProductTemplate> _googleProducts = new List<GoogleProductTemplate>();

	/// <summary>
	/// Chooses the back target in Init and is reset to false in OnLoadPreviousPage, so it only
	/// affects the next opening of the page.
	/// </summary>
	public static bool previousPageCrafting;
	public SpriteHolder spriteHolderHardCurrencyIcons;

	public ShopPartColorsHolder shopPartColorsHolder;

	/// <summary>
	/// Counts EventViewReady notifications and is compared against the category count in
	/// OnViewReady.
	/// </summary>
	private int _amountViewsReady;

	private GameObject _firstView;

	public Texture2D CurrentSelectedIcon { get; set; }

	public static void OnGettingGoogleProducts(List<GoogleProductTemplate> products)
	{
		_googleProducts = products;
	}

	public static void ActivateOverlay(bool activate)
	{
		_overlay.SetActive(activate);
	}

	public static void ActivateLoadingTextOnOverlay(bool activate)
	{
		_overlayText.SetActive(activate);
	}

	/// <summary>
	/// The tutorial popup is shown only while the loaded shop data is of the tutorial type, and is
	/// hidden otherwise.
	/// </summary>
	public void CheckForTutorialActivation()
	{
		_tutorialPopUp.SetActive((RPC_LS_ClientDatabaseInit.instance.shopData.mShopDataType == FL_SHOP_DATA_TYPE.TUTORIAL));
	}

	private void OnCancelPurchase()
	{
		ActivateOverlay(false);
		MainMenuHolder.Instance.ActivateButtons(true);
		MainMenuHolder.Instance.ActiveOverlay(false);
	}

	protected override void Init()
	{
		// Going back returns to the crafting menu if the static flag was set before this page
		// opened, and to the radar page otherwise.
		base.previousPage = ((!previousPageCrafting) ? new PreviousPageValues("gamemenu.core", "RadarPage") : new PreviousPageValues("craftingmenu.core", "CraftingCreatures"));
		InfoManager.PopUpClosed += OnPopUpClosed;
		NetworkResponseManager.GetRPCEvent<RPC_SS_Init>(FL_RPCTYPE.FL_RPCTYPE_SS_INIT).GenericRPCEvent += OnShopDataInit;
		NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent += OnShopOfferBought;
		ShopManager.EventConsumeProduct += OnPurchasedAndConsumed;
		ShopManager.EventCancelPurchase += OnCancelPurchase;
		ShopOffer.EventSelectedOfferInfo += OnOfferSelected;
		HardCurrencyPackageButton.EventSelectedPackageInfo += OnPackageSelected;
		HardCurrencyPackageButton.EventSelectedOfferInfo += OnOfferSelected;
		AreaOffersViewController.EventViewReady += OnViewReady;
		_overlay = _overlayHolder;
		_overlayText = _overlayTextHolder;
		// Overlay and loading text stay visible until OnViewReady sees every category view ready.
		ActivateOverlay(true);
		ActivateLoadingTextOnOverlay(true);
		MainMenuHolder.Instance.ActivateButtons(true);
		MainMenuHolder.Instance.SetHolderActive(true);
		// The reply arrives as RPC_SS_Init and is handled by OnShopDataInit, which stores the data
		// and starts building the category views.
		LIVE_TCP_Connection_SS.instance.SendRpc(new RPC_SS_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId), true);
	}

	private void OnShopDataInit(RPC_SS_Init value)
	{
		RPC_LS_ClientDatabaseInit.instance.shopData = value.shopData;
		StartCoroutine(loadSpriteHolderOffers());
	}

	/// <summary>
	/// Waits one frame end before refreshing the currency display and building categories, so this
	/// work starts after the current frame has rendered.
	/// </summary>
	public IEnumerator loadSpriteHolderOffers()
	{
		yield return new WaitForEndOfFrame();
		UpdateCurrencyController();
		StartCoroutine(CreateCategories());
	}

	private void OnPackageSelected(string iap, Texture2D icon)
	{
		// Ignored while ShopManager reports a purchase in progress, which stops a second purchase
		// from starting on repeated taps.
		if (!ShopManager.processingPurchase)
		{
			CurrentSelectedIcon = icon;
			ShopManager.Purchase(iap, CurrentSelectedOffer.ID, (int)CurrentSelectedOffer.offerType);
		}
	}

	private void OnOfferSelected(ShopOffer offer)
	{
		_selectedShopOffer = offer.data;
		// Real-money offers and every offer in tutorial shop data count as affordable; otherwise
		// the balance must cover the price, e.g. 100 held against a cost of 150 gives -50, so
		// canAffort is false.
		bool canAffort = true;
		if (offer.data.currency != SHOP_CURRENCY.SHOP_CURRENCY_REAL_MONEY && RPC_LS_ClientDatabaseInit.instance.shopData.mShopDataType != FL_SHOP_DATA_TYPE.TUTORIAL)
		{
			canAffort = (RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)offer.data.currency).mCurrent - offer.data.currencyValue >= 0);
		}
		// Tutorial shop data swaps the normal description key for a tutorial confirmation key
		// built from the same idLoca suffix.
		string text = Localization.Get("SHOP_BOOSTER_DESCRIPTION_" + offer.data.idLoca);
		if (RPC_LS_ClientDatabaseInit.instance.shopData.mShopDataType == FL_SHOP_DATA_TYPE.TUTORIAL)
		{
			text = Localization.Get("TUTORIAL_SHOP_BOOSTER_CONFIRMATION_" + offer.data.idLoca);
		}
		MainMenuHolder.Instance.ActivateButtons(false);
		InfoManager.ShowBuyOfferDialog(text, Localization.Get("SHOP_BOOSTER_" + offer.data.idLoca), offer.localizedCurrencyValue, OnBuy, OnCancelPayment, canAffort, offer.Texture, offer.CurrencyIconTexture, offer.data.promotionType, Localization.Get(offer.data.banderoleContent));
	}

	/// <summary>
	/// Mirrors the ShopOffer overload for hard-currency package buttons but always uses the normal
	/// description key, even in tutorial mode.
	/// </summary>
	private void OnOfferSelected(HardCurrencyPackageButton offer)
	{
		bool canAffort = true;
		ShopOfferBase shopOfferBase = (ShopOfferBase)offer.data;
		_selectedShopOffer = (ShopOfferBase)offer.data;
		if (shopOfferBase.currency != SHOP_CURRENCY.SHOP_CURRENCY_REAL_MONEY && RPC_LS_ClientDatabaseInit.instance.shopData.mShopDataType != FL_SHOP_DATA_TYPE.TUTORIAL)
		{
			canAffort = (RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)shopOfferBase.currency).mCurrent - shopOfferBase.currencyValue >= 0);
		}
		MainMenuHolder.Instance.ActivateButtons(false);
		InfoManager.ShowBuyOfferDialog(Localization.Get("SHOP_BOOSTER_DESCRIPTION_" + shopOfferBase.idLoca), Localization.Get("SHOP_BOOSTER_" + shopOfferBase.idLoca), offer.localizedCurrencyValue, OnBuy, OnCancelPayment, canAffort, offer.Texture, offer.CurrencyIconTexture, offer.data.promotionType, Localization.Get(offer.data.banderoleContent));
	}

	private void OnCancelPayment()
	{
		MainMenuHolder.Instance.ActivateButtons(true);
		InfoManager.ClosePopUpFromExtern(false);
	}

	private void OnBuy()
	{
		InfoManager.ClosePopUpFromExtern(true);
		// Stores the chosen offer on the singleton instance, because DoPayment and the purchase
		// callbacks read CurrentSelectedOffer rather than the private field.
		SingletonMonobehaviour<ShopPage>.Instance.CurrentSelectedOffer = _selectedShopOffer;
		DoPayment(_selectedShopOffer.currency, _selectedShopOffer.currencyValue);
	}

	private void DoPayment(SHOP_CURRENCY currency, int value)
	{
		// Real money is handled first: the SKU is "iap_" plus the offer's currencyValue, so a
		// value of 500 requests "iap_500", and the method returns without touching local balances.
		if (currency != SHOP_CURRENCY.SHOP_CURRENCY_REAL_MONEY)
		{
		}
		else
		{
			ActivateOverlay(true);
			ShopManager.Purchase("iap_" + value, CurrentSelectedOffer.ID, (int)CurrentSelectedOffer.offerType);
			return;
		}
		// In-game currency purchases go ahead when the balance covers the price or when the shop
		// data is the tutorial type, which skips the balance check.
		if (RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)currency).mCurrent - value >= 0 || RPC_LS_ClientDatabaseInit.instance.shopData.mShopDataType == FL_SHOP_DATA_TYPE.TUTORIAL)
		{
			ActivateOverlay(true);
			// The price is taken from the local balance and the display is refreshed before the
			// server replies; the buy RPC below is what OnShopOfferBought later answers.
			RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)currency).AddCount(-value, false);
			SingletonMonobehaviour<ShopPage>.Instance.UpdateCurrencyController();
			RPC_SS_Buy value2 = new RPC_SS_Buy(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _selectedShopOffer.ID, _selectedShopOffer.offerType);
			LIVE_TCP_Connection_SS.instance.SendRpc(value2, true);
		}
		else
		{
			// The info text key ends in the numeric currency ID, so each currency can have its own
			// not-enough-currency message.
			InfoManager.ShowInfo(Localization.Get("SHOP_OFFERS_INFO_NOT_ENOUGH_CURRENCY_" + ((int)currency).ToString()), Localization.Get("SHOP_OFFERS_NOT_ENOUGH_CURRENCY_HEADER"), null);
		}
	}

	private void OnShopOfferBought(RPC_SS_Buyed rpc)
	{
		// Hard-currency packages are skipped here because OnPurchaseAndConsumed credits them and
		// shows their own success popup.
		if (SingletonMonobehaviour<ShopPage>.Instance.CurrentSelectedOffer.offerType != SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE)
		{
			if (rpc.mRewardForShopData == FL_SHOP_DATA_TYPE.TUTORIAL)
			{
				string eventName = "TutorialStarterDeck";
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				// Reads rewards[0], so a tutorial reply must carry at least one reward.
				dictionary.Add("DeckId", rpc.rewards[0].typeValue.ToString());
				Dictionary<string, object> eventData = dictionary;
				Analytics.CustomEvent(eventName, eventData);
				RewardsPage.LocaKey = "TUTORIAL_SHOP_DETAIL_01";
				if (RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 1 && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MAINMENUSTATE.SHOP.ToString()) == 1)
				{
					MainMenuHolder.Instance.ActivateGlowOnButtonByTargetState(MAINMENUSTATE.SHOP, false);
				}
				// In tutorial mode the first offer of the first category has its price credited
				// back: soft currency goes to currency ID 1 and hard currency to ID 2. Other
				// currencies credit nothing.
				switch (((ShopOfferBase)RPC_LS_ClientDatabaseInit.instance.shopData.mCategories[0].mOffers.FirstOrDefault()).currency)
				{
				case SHOP_CURRENCY.SHOP_CURRENCY_SOFT:
					RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).AddCount(((ShopOfferBase)RPC_LS_ClientDatabaseInit.instance.shopData.mCategories[0].mOffers.FirstOrDefault()).currencyValue, false);
					break;
				case SHOP_CURRENCY.SHOP_CURRENCY_HARD:
					RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).AddCount(((ShopOfferBase)RPC_LS_ClientDatabaseInit.instance.shopData.mCategories[0].mOffers.FirstOrDefault()).currencyValue, false);
					break;
				}
			}
			else
			{
				RewardsPage.LocaKey = null;
			}
			string eventName2 = "ShopOfferBought";
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("OfferID", "OfferID_" + _selectedShopOffer.ID.ToString());
			Dictionary<string, object> eventData2 = dictionary2;
			Analytics.CustomEvent(eventName2, eventData2);
			RewardsPage.IsMinigame = false;
			RewardsPage.RewardData = rpc.rewards;
			QuestManager.Instance.TriggerQuest(QUEST_TYPE.BUY_IN_SHOP, 1u, SET_COLOR.SET_COLOR_INVALIDE);
			// Moves to the rewards page through a coroutine so that a page transition already in
			// progress can finish first.
			StartCoroutine(DeferredPageTransition());
		}
	}

	private IEnumerator DeferredPageTransition()
	{
		// Polls once per frame end until PageLoader reports no active transition; only then is the
		// menu holder hidden and the state switched to REWARDS.
		while (PageLoader.ActiveTransition)
		{
			yield return new WaitForEndOfFrame();
		}
		MainMenuHolder.Instance.SetHolderActive(false);
		BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
	}

	private void ValidateHardCurrency(ShopBase item, string receipeData, int iapID)
	{
		// Null or empty receipt data is replaced with a fixed literal, so the validation request
		// always carries a receipt string.
		if (string.IsNullOrEmpty(receipeData))
		{
			receipeData = "test";
		}
		RPC_SS_Buy ss_Buy_C = new RPC_SS_Buy(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, item.ID, item.offerType);
		RPC_SS_ValidateReceipe value = null;
		// The device type is always Google Play, and the buy request is nested inside the
		// validation RPC so the server handles validation and purchase together.
		value = new RPC_SS_ValidateReceipe(FL_DEVICE_TYPE.FL_DEVICE_TYPE_ANDROID_GOOGLE_PLAY, receipeData, iapID, ss_Buy_C);
		LIVE_TCP_Connection_SS.instance.SendRpc(value, false);
	}

	public void OnPurchasedAndConsumed(GooglePurchaseTemplate purchase)
	{
		GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(purchase.SKU);
		// Strips the first four characters of the SKU, which is the "iap_" prefix DoPayment
		// builds, so "iap_500" gives 500; a SKU whose remainder is not a number makes
		// Convert.ToInt32 throw.
		int iapId = Convert.ToInt32(purchase.SKU.Substring(4));
		// An analytics transaction is recorded only for offers that are not hard-currency packages
		// and only when the store supplied an order ID.
		if (CurrentSelectedOffer.offerType != SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE && purchase.OrderId != null)
		{
			Analytics.Transaction(purchase.OrderId, (decimal)productDetails.Price, productDetails.PriceCurrencyCode, purchase.OriginalJson, purchase.Signature);
		}
		OnPurchaseAndConsumed(iapId, purchase.OriginalJson);
	}

	private void OnPurchaseAndConsumed(int iapId, string receipeData)
	{
		// Hard-currency packages validate with the package's own iapID and credit hard currency
		// (ID 2) locally at once when their reward is currency of subtype 2; other offers validate
		// with _selectedShopOffer and its currencyValue as the IAP number.
		if (CurrentSelectedOffer.offerType == SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE)
		{
			HardCurrencyPackage hardCurrencyPackage = (HardCurrencyPackage)SingletonMonobehaviour<ShopPage>.Instance.CurrentSelectedOffer;
			ValidateHardCurrency(hardCurrencyPackage, receipeData, hardCurrencyPackage.iapID);
			AudioManager.PlayAudio(SFXFILES.SHOPBUY, false);
			RewardItem rewardItem = hardCurrencyPackage.reward;
			if (rewardItem.type == REWARD_TYPE.REWARD_TYPE_CURRENCY && rewardItem.subType == 2)
			{
				RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).AddCount(rewardItem.count, false);
				_currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);
				InfoManager.ShowPurchased(string.Format(Localization.Get("HC_SUCCESS_POPUP_INFO"), rewardItem.count.ToString()), Localization.Get("HC_SUCCESS_POPUP_HEADER"), null, null, CurrentSelectedIcon);
			}
			// Clearing processingPurchase lets OnPackageSelected accept the next package tap.
			ShopManager.processingPurchase = false;
			ActivateOverlay(false);
		}
		else
		{
			ValidateHardCurrency(_selectedShopOffer, receipeData, _selectedShopOffer.currencyValue);
			AudioManager.PlayAudio(SFXFILES.SHOPBUY, false);
			ShopManager.processingPurchase = false;
		}
	}

	public void UpdateCurrencyController()
	{
		// Only currency IDs 1 and 2 are shown; other currency IDs never reach the controller.
		_currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
		_currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);
	}

	private IEnumerator CreateCategories()
	{
		// The count is read once before the loop, so every index i refers to the shop data that
		// was present when the coroutine started.
		int mCategoriesCount = RPC_LS_ClientDatabaseInit.instance.shopData.mCategories.Count;
		for (int i = 0; i < mCategoriesCount; i++)
		{
			ShopCategory category = RPC_LS_ClientDatabaseInit.instance.shopData.mCategories[i];
			// STRIPE and BOX categories load different prefabs from the same bundle but set up
			// their views the same way; a category of any other style gets no view, yet still gets
			// a divider after it.
			if (category.mCategoryStyle == SHOP_CATEGORY_STYLE.STRIPE)
			{
				GameObject offersViewPrefab = null;
				yield return StartCoroutine(AssetBundleDownloader.GetObject("shop.core", "OffersView", delegate(GameObject result)
				{
					offersViewPrefab = result;
				}, true));
				GameObject offersView = UnityEngine.Object.Instantiate(offersViewPrefab);
				offersView.transform.SetParent(_listTransform);
				offersView.transform.localScale = Vector3.one;
				offersView.transform.localPosition = new Vector3(0f, 0f, 0f);
				offersView.GetComponent<AreaOffersViewController>().UpdateHeader(category.mCategory);
				// Yielding on the view's own setup coroutine builds categories one after another,
				// in list order.
				yield return StartCoroutine(offersView.GetComponent<AreaOffersViewController>().UpdateViewController(category.mCategoryStyle, category.mOffers, _googleProducts, null));
			}
			else if (category.mCategoryStyle == SHOP_CATEGORY_STYLE.BOX)
			{
				GameObject boxViewPrefab = null;
				yield return StartCoroutine(AssetBundleDownloader.GetObject("shop.core", "BoxView", delegate(GameObject result)
				{
					boxViewPrefab = result;
				}, true));
				GameObject boxView = UnityEngine.Object.Instantiate(boxViewPrefab);
				boxView.transform.SetParent(_listTransform);
				boxView.transform.localScale = Vector3.one;
				boxView.transform.localPosition = new Vector3(0f, 0f, 0f);
				boxView.GetComponent<AreaOffersViewController>().UpdateHeader(category.mCategory);
				yield return StartCoroutine(boxView.GetComponent<AreaOffersViewController>().UpdateViewController(category.mCategoryStyle, category.mOffers, _googleProducts, null));
			}
			// A divider goes between categories and never after the last one, so three categories
			// get two dividers.
			if (i + 1 != mCategoriesCount)
			{
				GameObject hyphenPrefab = null;
				yield return StartCoroutine(AssetBundleDownloader.GetObject("shop.core", "ShopHyphen", delegate(GameObject result)
				{
					hyphenPrefab = result;
				}, true));
				GameObject hyphenView = UnityEngine.Object.Instantiate(hyphenPrefab);
				hyphenView.transform.SetParent(_listTransform);
				hyphenView.transform.localScale = Vector3.one;
				// The divider is placed with an x offset of -600 in its parent's local space,
				// unlike the category views, which sit at the origin.
				hyphenView.transform.localPosition = new Vector3(-600f, 0f, 0f);
				yield return null;
			}
		}
		yield return null;
	}

	private void OnViewReady()
	{
		_amountViewsReady++;
		// Compares against the category count, so the page stays behind the overlay until as many
		// views have reported as there are categories.
		if (_amountViewsReady >= RPC_LS_ClientDatabaseInit.instance.shopData.mCategories.Count)
		{
			StartCoroutine(AnimateViews());
			ActivateOverlay(false);
			ActivateLoadingTextOnOverlay(false);
			CheckForTutorialActivation();
			MainMenuHolder.Instance.ActivateButtons(true);
			MainMenuHolder.Instance.SetHolderActive(true);
		}
	}

	private IEnumerator AnimateViews()
	{
		float animationStartTime = Time.realtimeSinceStartup;
		float localAnimationTime = 0f;
		Vector2 originPos = new Vector3(0f, -3000f);
		while (localAnimationTime <= 1f)
		{
			// The factor 3 makes the slide last about a third of a second of real time;
			// Vector2.Lerp clamps t to 1, so the last frame lands exactly on zero before the loop
			// exits.
			localAnimationTime = (Time.realtimeSinceStartup - animationStartTime) * 3f;
			_scrollRect.content.anchoredPosition = Vector2.Lerp(originPos, Vector2.zero, localAnimationTime);
			yield return new WaitForEndOfFrame();
		}
		// Elastic scrolling is switched on only after the slide, so the slide is not pulled back
		// by elastic bounds while it runs.
		_scrollRect.movementType = ScrollRect.MovementType.Elastic;
		yield return null;
	}

	public void BackToPreviousPage()
	{
		LoadPreviousPage();
	}

	protected override void OnLoadPreviousPage()
	{
		// Closes the shop server connection and any open popup before the base class loads the
		// previous page.
		LIVE_TCP_Connection_SS.instance.CloseConnection();
		InfoManager.ClosePopUpFromExtern(false);
		previousPageCrafting = false;
		base.OnLoadPreviousPage();
	}

	private void OnPopUpClosed()
	{
		MainMenuHolder.Instance.ActiveOverlay(true);
	}

	protected override void CleanUp()
	{
		// Every subscription made in Init is removed here; because these are events reached
		// through type names, a handler left subscribed would keep firing after the page is gone,
		// and a second opening would add it again.
		NetworkResponseManager.GetRPCEvent<RPC_SS_Init>(FL_RPCTYPE.FL_RPCTYPE_SS_INIT).GenericRPCEvent -= OnShopDataInit;
		InfoManager.PopUpClosed -= OnPopUpClosed;
		NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent -= OnShopOfferBought;
		ShopManager.EventConsumeProduct -= OnPurchasedAndConsumed;
		ShopManager.EventCancelPurchase -= OnCancelPurchase;
		ShopOffer.EventSelectedOfferInfo -= OnOfferSelected;
		HardCurrencyPackageButton.EventSelectedOfferInfo -= OnOfferSelected;
		HardCurrencyPackageButton.EventSelectedPackageInfo -= OnPackageSelected;
		AreaOffersViewController.EventViewReady -= OnViewReady;
	}
}
