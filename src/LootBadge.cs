using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-match loot: the reward's count and, for a currency, the currency's icon. A match
/// without loot hides the badge.
/// </summary>
public class LootBadge : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _countText;

    public RewardItem Reward
    {
        set
        {
            gameObject.SetActive(value.count > 0);
            if (!gameObject.activeSelf)
            {
                return;
            }

            _countText.text = value.count.ToString();
            if (value.type == REWARD_TYPE.REWARD_TYPE_CURRENCY)
            {
                StartCoroutine(AssetBundleDownloader.GetObject<Sprite>("currencyview.core", "FL_currency_" + value.subType, (result) =>
                {
                    _icon.sprite = result;
                }));
            }
        }
    }
}
