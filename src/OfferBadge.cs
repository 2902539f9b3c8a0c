/*
 * Promotion badge on an offer tile. Setting promotionType immediately shows the badge with
 * localized text for sale, favourite or best, or hides it for normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferBadge : MonoBehaviour {
	private string _banderoleContent;

	private PROMOTION_TYPE _promotionType;

	[SerializeField]
	private Text _badgeText;

	private void UpdateBadgeText() {
		// NORMAL hides the badge, so a badge shown for an earlier promotion does not stay visible
		// with its old text.
		switch (_promotionType) {
		case PROMOTION_TYPE.PROMOTION_TYPE_NORMAL:
			gameObject.SetActive(false);
			break;
		case PROMOTION_TYPE.PROMOTION_TYPE_SALE:
			gameObject.SetActive(true);
			_badgeText.text = Localization.Get("SHOP_PROMOTION_TYPE_SALE");
			break;
		case PROMOTION_TYPE.PROMOTION_TYPE_FAVORITE:
			gameObject.SetActive(true);
			_badgeText.text = Localization.Get("SHOP_PROMOTION_TYPE_FAVOURITE");
			break;
		case PROMOTION_TYPE.PROMOTION_TYPE_BEST:
			gameObject.SetActive(true);
			_badgeText.text = Localization.Get("SHOP_PROMOTION_TYPE_BEST");
			break;
		}
	}

	public string banderoleContent {
		set {
			_banderoleContent = value;
		}
	}

	/// <summary>
	/// Any value not handled in the switch leaves the badge's visibility and text unchanged.
	/// </summary>
	public PROMOTION_TYPE promotionType {
		set {
			_promotionType = value;
			UpdateBadgeText();
		}
	}
}
