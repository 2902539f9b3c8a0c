/*
 * Price display with a currency icon. Setting CurrencyType loads the sprite
 * "FL_craft_btn_currency_" plus the type from a bundle and puts its texture on the raw image at
 * 72×72; price sets the amount text.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferCurrencyHandler : MonoBehaviour {
	[SerializeField]
	private Text _currencyAmountText;
	[SerializeField]
	private RawImage _currencyIcon;

	public Texture IconTexture {
		get {
			return _currencyIcon.texture;
		}
	}
	
	/// <summary>
	/// Until the callback runs, IconTexture still returns whatever texture the image had before.
	/// </summary>
	public int CurrencyType {
		set {
			StartCoroutine(AssetBundleDownloader.GetObject<Sprite>(
				"currencies.core",
				"FL_craft_btn_currency_" + value.ToString(),
				(result) => {
					_currencyIcon.texture = result.texture;
					_currencyIcon.rectTransform.sizeDelta = new Vector2(72.0f, 72.0f);
				}
			)
			);
		}
	}
	
	public string price {
		set {
			_currencyAmountText.text = value;
		}
	}
}
