/*
 * Shows a price text and loads a currency icon by number from an asset bundle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopOfferBuyButton : MonoBehaviour
{
    [SerializeField]
    private Text _priceText;

    [SerializeField]
    private RawImage _currencyImage;

    [SerializeField]
    private Sprite _hardCurrencySprite;

    [SerializeField]
    private Sprite _softCurrencySprite;

    [SerializeField]
    private Sprite _realMoneySprite;

    public string price
    {
        set { _priceText.text = value; }
    }

    public int Currency
    {
        set
        {
            // Each assignment starts its own coroutine that loads a sprite named after the
            // currency number from the currencies.core bundle. The callback then copies the
            // sprite's texture to the RawImage and resizes it to native size.
            StartCoroutine(AssetBundleDownloader.GetObject("currencies.core", "FL_craft_btn_currency_" + value.ToString(),
                (Sprite result) =>
                {
                    _currencyImage.texture = result.texture;
                    _currencyImage.SetNativeSize();
                }));
        }
    }
}
