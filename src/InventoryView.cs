/*
 * Lists the player's currencies: Init splits the currency entries into highlighted ones with id 10
 * or more and a regular list picked by the showAll mode, puts the highlighted entries first, and
 * starts a coroutine that replaces the old rows with one InventoryItem per entry and then asks
 * PlayerDexPage to rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryView : MonoBehaviour
{
    [SerializeField] private VerticalLayoutGroup _itemList;
    [SerializeField] private GameObject _moreButton;

    private RPC_DATA_PlayerCurrency _playerCurrency;

    private List<GameObject> _gameObjectItemList = new List<GameObject>();

    private struct PlayerCurrencyData
    {
        public int currencyId;
        public RPC_DATA_Currency data;
    }

    public void Init(RPC_DATA_PlayerCurrency playerCurrency, bool showAll)
    {
        _playerCurrency = playerCurrency;
        List<PlayerCurrencyData> list = new List<PlayerCurrencyData>();
        List<PlayerCurrencyData> highlightedList = new List<PlayerCurrencyData>();

        // Compact mode: the regular list holds only ids 4 to 9, so ids of 10 or more appear only
        // if highlighted; with ids {4, 5, 12 highlighted, 15}, the rows are 12, 4, 5 and 15 is
        // left out.
        if (showAll == false)
        {
            foreach (KeyValuePair<int, RPC_DATA_Currency> item in playerCurrency.mData)
            {
                if (item.Key > 3 && item.Key < 10)
                {
                    list.Add(new PlayerCurrencyData() { currencyId = item.Key, data = item.Value });
                }
                if (item.Value.mHighlighted && item.Key >= 10)
                {
                    highlightedList.Add(new PlayerCurrencyData() { currencyId = item.Key, data = item.Value });
                }
            }
        }
        else
        {
            // Full mode: every non-highlighted id above 3 goes into the regular list, so the same
            // example gives 12 followed by 4, 5 and 15 in dictionary enumeration order.
            foreach (KeyValuePair<int, RPC_DATA_Currency> item in playerCurrency.mData)
            {
                if (item.Key > 3 && !item.Value.mHighlighted)
                {
                    list.Add(new PlayerCurrencyData() { currencyId = item.Key, data = item.Value });
                }
                if (item.Value.mHighlighted && item.Key >= 10)
                {
                    highlightedList.Add(new PlayerCurrencyData() { currencyId = item.Key, data = item.Value });
                }
            }
        }
        // The more button shows only in compact mode when at least one highlighted entry exists.
        _moreButton.SetActive(showAll == false && highlightedList.Count > 0);
        // Appending the regular list to the highlighted one is what places highlighted rows at the
        // top.
        highlightedList.AddRange(list);
        StartCoroutine(InitInventoryViews(highlightedList));
    }

    private void OnDisable()
    {
        // Disabling the view stops a build in progress; rows already created stay until the next
        // Init clears them.
        StopAllCoroutines();
    }

    private void CleanUpGameObjectList()
    {
        foreach (GameObject item in _gameObjectItemList)
        {
            Destroy(item);
        }
        _gameObjectItemList.Clear();
    }

    private System.Collections.IEnumerator InitInventoryViews(List<PlayerCurrencyData> playerCurrencyData)
    {
        // Old rows are destroyed before the prefab load, so the list is empty while the prefab
        // loads.
        CleanUpGameObjectList();
        GameObject go = null;
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(
            "inventoryassets.core",
            "InventoryItem.prefab",
            (GameObject value) =>
            {
                go = value;
            },
            false));

        for (int i = 0; i < playerCurrencyData.Count; i++)
        {
            GameObject item = Instantiate(go);
            item.transform.SetParent(_itemList.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

            _gameObjectItemList.Add(item);
            item.GetComponent<InventoryItem>().Init(playerCurrencyData[i].currencyId, playerCurrencyData[i].data);
        }
        // One frame is skipped so the new rows are in place before the page rebuild.
        yield return null;
        SingletonMonobehaviour<PlayerDexPage>.Instance.Rebuild();
    }
}
