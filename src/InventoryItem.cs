/*
 * One currency row in the inventory: Init starts the icon load from the asset bundle, sets the
 * localized name and amount, shows the cap when there is one, and for ids below 10 colors and
 * fills the progress bar; SetDiffAmount shows either the full marker or a plus-prefixed gain.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    [SerializeField] private Image _background;
    [SerializeField] private Image _progress;
    [SerializeField] private Image _icon;
    [SerializeField] private Text _amountText;
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _maxLabel;
    [SerializeField] private Text _capAmountText;
    [SerializeField] private Text _diffAmountText;
    [SerializeField] private GameObject _fullText;


    public void Init(int currencyId, RPC_DATA_Currency data)
    {
        // The icon is loaded asynchronously, so it can appear after the text fields have been
        // filled.
        LoadAssets(currencyId, currencyId < 10);

        _nameText.text = Localization.Get("CURRENCY_NAME_" + currencyId);

        _amountText.text = data.mCurrent.ToString();
        // A cap of zero means no cap: the max label is hidden and the cap text is cleared.
        if (data.mCapedAt == 0)
        {
            _maxLabel.gameObject.SetActive(false);
            _capAmountText.text = string.Empty;
        }
        else
        {
            _maxLabel.gameObject.SetActive(true);
            _capAmountText.text = data.mCapedAt.ToString();
        }
        if (currencyId < 10)
        {
            // Resource ids map onto the color table offset by three: id 4 uses entry 1, id 9 uses
            // entry 6.
            _progress.color = SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[currencyId - 3];
            // Fill is the current amount as a fraction of the cap; 30 of 120 gives 0.25.
            _progress.fillAmount = ((float)data.mCurrent) / data.mCapedAt;
        }
    }

    private void LoadAssets(int currencyId, bool backgroundChange = true)
    {
        StartCoroutine(AssetBundleDownloader.GetObject<Sprite>(
            "inventoryassets.core",
            "FL_inventory_icon_" + currencyId.ToString(),
            (Sprite result) =>
            {
                _icon.sprite = result;
                _icon.SetNativeSize();
            },
            false));
    }

    public void SetDiffAmount(int diff)
    {
        // A zero difference shows the full marker instead of a gain; 5 shows as "+5".
        if (diff == 0)
        {
            _fullText.SetActive(true);
        }
        else
        {
            _fullText.SetActive(false);
            _diffAmountText.text = "+" + diff.ToString();
        }
    }
}
