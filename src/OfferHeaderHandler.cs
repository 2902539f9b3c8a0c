/*
 * Header of a shop offer. The offer type and id build a localization key for the title, and the
 * style picks the header sprite and title colour. offerId only stores its value and the title is
 * rebuilt when offerType is set, so offerId must be set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferHeaderHandler : MonoBehaviour
{
	[SerializeField]
	private Image _headerImage;
	[SerializeField]
	private Text _offerTitel;

	private int _offerId;

	private SHOP_OFFER_TYPE _offerType;

	private OFFER_STYLE _style;

	[SerializeField]
	private Sprite _headerOrange;
	[SerializeField]
	private Sprite _headerPurple;

	private void UpdateHeaderText()
	{
		string type = string.Empty;
		switch (_offerType)
		{
		case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER:
			type = "BOOSTER_";
			break;
		case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_PACKAGE:
			type = "PACKAGE_";
			break;
		case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_SPECIAL:
			type = "SPECIAL_";
			break;
		}

		// E.g. PACKAGE with id 12 gives "SHOP_PACKAGE_12"; unlisted types give "SHOP_12".
		_offerTitel.text = Localization.Get("SHOP_" + type + _offerId);
	}

	private void UpdateHeaderStyle()
	{
		// Defaults to black-on-orange colours; for other styles the sprite stays unchanged.
		PartColors colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.blackOnOrange;
		switch (_style)
		{
		case OFFER_STYLE.OFFER_STYLE_BLACK_ON_ORANGE:
			colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.blackOnOrange;
			_headerImage.sprite = _headerOrange;
			break;

		case OFFER_STYLE.OFFER_STYLE_PURPLE_ON_BLACK:
			colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.purpleOnBlack;
			_headerImage.sprite = _headerPurple;
			break;
		}

		_offerTitel.color = colors.textColor;
	}

	public int offerId
	{
		set
		{
			_offerId = value;
		}
	}

	public SHOP_OFFER_TYPE offerType
	{
		set
		{
			_offerType = value;
			UpdateHeaderText();
		}
	}

	public OFFER_STYLE style
	{
		set
		{
			_style = value;
			UpdateHeaderStyle();
		}
	}
}
