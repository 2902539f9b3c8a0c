/*
 * Shop tile for one offer. Assigning data fills in the title, price, badge, icon and header style,
 * with one branch for hard-currency in-app packages and one for other shop offers; each branch
 * raises EventOfferImageReady after setting the icon. A click stores the offer as the shop's
 * current selection. A package then opens the overlay and raises a static event with an
 * "iap_"-prefixed id and the icon texture, while any other offer raises a static event that passes
 * this tile. holder must be assigned before data, because UpdateButton reads sprites from it.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class HardCurrencyPackageButton : MonoBehaviour {
	public delegate void SelectedPackageInfo(string iap, Texture2D icon);
	/// <summary>
	/// The static events start with an empty handler, so raising them with no subscribers does not
	/// throw.
	/// </summary>
	public static event SelectedPackageInfo EventSelectedPackageInfo = (iap, icon)=>{ };

	public delegate void SelectedOfferInfo(HardCurrencyPackageButton offer);
	public static event SelectedOfferInfo EventSelectedOfferInfo = (offer)=>{ };

	public delegate void OfferImageReady(HardCurrencyPackageButton offer);
	/// <summary>
	/// Per-tile event, raised right after the icon sprite is assigned and resized to its native
	/// size.
	/// </summary>
	public event OfferImageReady EventOfferImageReady = (offer)=>{ };

	/// <summary>
	/// Gets the icon texture of the currency specified in Data
	/// </summary>
	public Texture CurrencyIconTexture {
		get {
			return _priceView.IconTexture;
		}
	}

	/// <summary>
	/// Gets the texture of the package image
	/// </summary>
	public Texture2D Texture {
		get {
			return _packageIcon.sprite.texture;
		}
	}

	//DATA condensed in a ShopBase variable
	private ShopBase _data;
	public SpriteHolderOffers holder;

	//dependencies
	[SerializeField]
	private Text _titelText;
	[SerializeField]
	private Text _subTitelText;
	[SerializeField]
	private Text _amountText;
	[SerializeField]
	private OfferCurrencyHandler _priceView;
	[SerializeField]
	private OfferBadge _offerBadge;
	[SerializeField]
	private Image _packageIcon;
	[SerializeField]
	private Button _button;
	[SerializeField]
	private Image _headerImage;
	[SerializeField]
	private Sprite _headerOrange;
	[SerializeField]
	private Sprite _headerPurple;

	private string _localizedCurrencyValue;


	public void Awake() {
		// Added in Awake and removed in OnDestroy, so the listener lives exactly as long as the
		// tile.
		_button.onClick.AddListener(OnClickPackage);
	}
	
	public void OnDestroy() {
		_button.onClick.RemoveListener(OnClickPackage);
	}

	private void UpdateButton() {
		if (_data.offerType == SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE) {
			// The cast depends on offerType matching the runtime type; any other type goes to the
			// else branch as ShopOfferBase.
			HardCurrencyPackage content = (HardCurrencyPackage)_data;

			_titelText.text = Localization.Get("IAP_HEADER_" + content.iapID.ToString());
			_amountText.text = content.reward.count.ToString() + "x";

			_offerBadge.banderoleContent = content.banderoleContent;
			_offerBadge.promotionType = content.promotionType;

			// Package icons are looked up as booster-type sprites using the package's content id.
			_packageIcon.sprite = holder.GetShopOfferSpriteWithIdAndOfferType(content.idContent, SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER);
			_packageIcon.SetNativeSize();
			EventOfferImageReady(this);

			// In-app packages use currency type 3, and their price first shows the iap id as text
			// until UpdatePrice overwrites it with a localized string.
			_priceView.CurrencyType = 3;
			_localizedCurrencyValue = content.iapID.ToString();
			_priceView.price = content.iapID.ToString();
		}
		else {
			ShopOfferBase offerContent = (ShopOfferBase)_data;
			string idLocaType = string.Empty;

			// Offer types not listed leave the prefix empty, which gives the key "SHOP_" + idLoca.
			switch (offerContent.offerType) {
			case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER:
				idLocaType = "BOOSTER_";
				break;
			case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_PACKAGE:
				idLocaType = "PACKAGE_";
				break;
			case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_SPECIAL:
				idLocaType = "SPECIAL_";
				break;
			}

			_titelText.text = Localization.Get("SHOP_" + idLocaType + offerContent.idLoca);

			_priceView.CurrencyType = (int)offerContent.currency;
			_localizedCurrencyValue = offerContent.currencyValue.ToString();
			_priceView.price = offerContent.currencyValue.ToString();

			_offerBadge.banderoleContent = offerContent.banderoleContent;
			_offerBadge.promotionType = offerContent.promotionType;

			//img
			_packageIcon.sprite = holder.GetShopOfferSpriteWithIdAndOfferType(offerContent.idContent, offerContent.offerType);
			_packageIcon.SetNativeSize();
			EventOfferImageReady(this);
		}

		// Defaults to black-on-orange colours; for any other style the header sprite stays
		// unchanged.
		PartColors colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.blackOnOrange;

		switch (data.offerStyle) {
		case OFFER_STYLE.OFFER_STYLE_BLACK_ON_ORANGE:
			colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.blackOnOrange;
			_headerImage.sprite = _headerOrange;
			break;
		case OFFER_STYLE.OFFER_STYLE_PURPLE_ON_BLACK:
			colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.purpleOnBlack;
			_headerImage.sprite = _headerPurple;
			break;
		}
		_titelText.color = colors.textColor;
	}

	private void UpdateSubTitleText() {
		// Requires _data to be a HardCurrencyPackage, otherwise the cast throws. The key is e.g.
		// "IAP_SUBHEADER_BEST_5" for BEST with iap id 5, and unlisted promotion types leave the
		// text as it is.
		HardCurrencyPackage offerContent = (HardCurrencyPackage)_data;
		switch (data.promotionType) {
		case PROMOTION_TYPE.PROMOTION_TYPE_NORMAL:
			_subTitelText.text = Localization.Get("IAP_SUBHEADER_NORMAL_" + offerContent.iapID.ToString());
			break;
		case PROMOTION_TYPE.PROMOTION_TYPE_BEST:
			_subTitelText.text = Localization.Get("IAP_SUBHEADER_BEST_" + offerContent.iapID.ToString());
			break;
		case PROMOTION_TYPE.PROMOTION_TYPE_FAVORITE:
			_subTitelText.text = Localization.Get("IAP_SUBHEADER_FAVORITE_" + offerContent.iapID.ToString());
			break;
		case PROMOTION_TYPE.PROMOTION_TYPE_SALE:
			_subTitelText.text = Localization.Get("IAP_SUBHEADER_SALE_" + offerContent.iapID.ToString());
			break;
		}
	}

	private void OnClickPackage() {
		// Stored before the events are raised, so subscribers can read CurrentSelectedOffer.
		SingletonMonobehaviour<ShopPage>.Instance.CurrentSelectedOffer = data;

		if (data.offerType == SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE) {
			ShopPage.ActivateOverlay(true);
			EventSelectedPackageInfo("iap_" + ((HardCurrencyPackage)_data).iapID.ToString(), _packageIcon.sprite.texture);
		}
		else {
			EventSelectedOfferInfo(this);
		}
	}

	/// <summary>
	/// Keeps the stored value and the visible price in step.
	/// </summary>
	public void UpdatePrice(string localizedPrice) {
		_localizedCurrencyValue = localizedPrice;
		_priceView.price = localizedPrice;
	}

	//getter & setter
	public ShopBase data {
		get {
			return _data;
		}
		// Setting data re-renders the whole tile immediately.
		set {
			_data = value;
			UpdateButton();
		}
	}
	public string localizedCurrencyValue {
		get {
			return _localizedCurrencyValue;
		}
	}

}
