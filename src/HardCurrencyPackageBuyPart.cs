/*
 * Price section of a package purchase. SetPrice writes the label, and IsHighlighted switches the
 * text and background colours between the shop page's highlighted and normal hard-currency colour
 * pairs.
 */
using UnityEngine;
using UnityEngine.UI;

public class HardCurrencyPackageBuyPart : MonoBehaviour {
	[SerializeField]
	private Text _priceText;
	[SerializeField]
	private Image _priceBackground;

	public void SetPrice(string value) {
		_priceText.text = value;
	}

	public void IsHighlighted(bool value) {
		// Both colours come from the same pair, so text and background always switch together.
		if (value) {
			_priceText.color = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.hardCurrencyHighlightedColors.textColor;
			_priceBackground.color = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.hardCurrencyHighlightedColors.backgroundColor;
		}
		else {
			_priceText.color = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.hardCurrencyNormalColors.textColor;
			_priceBackground.color = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.hardCurrencyNormalColors.backgroundColor;
		}
	}
}
