/*
 * Builds the friend list screen: Init shows the player's friend code and starts a coroutine that
 * clears old rows, loads the row prefab from the asset bundle, creates one FriendItem per friend,
 * counts friends whose gift is still on cooldown, and rebuilds the layout a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendListView : MonoBehaviour
{
    [SerializeField] private RectTransform _listTransform;
    [SerializeField] private VerticalLayoutGroup _friendList;
    [SerializeField] private Text _codeText;
    [SerializeField] private Text _noFriendsLabel;

    [SerializeField] private GameObject _addFriendPopUp;

    [SerializeField] private GiftCounter _giftCounter;

    private List<GameObject> _friendItems = new List<GameObject>();

    public string Code
    {
        set
        {
            _codeText.text = value;
        }
    }

    public void Init()
    {
        Code = RPC_LS_ClientDatabaseInit.instance.playerData.mFriendCode;
        StartCoroutine(InitFriendListItems(RPC_LS_ClientDatabaseInit.instance.playerData.mFriendlist.mData));
    }

    private IEnumerator InitFriendListItems(List<RPC_DATA_Friend> friendItems)
    {
        CleanUpGameObjectList();
        // The empty-list label shows only when there are zero friends, and rows from an earlier
        // Init are destroyed first so they do not stack up.
        _noFriendsLabel.gameObject.SetActive(friendItems.Count == 0);

        // The counter starts at zero with the friend count as its maximum and is raised once for
        // each friend who cannot yet receive a gift.
        _giftCounter.Current = 0;
        _giftCounter.Max = friendItems.Count;

        GameObject go = null;
        // The loop below runs only after the prefab load coroutine has finished and the callback
        // has stored the prefab in go.
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(
            "mainmenuplayerdex.core",
            "FriendlistItem.prefab",
            (GameObject value) =>
            {
                go = value;
            },
            false
            ));

        for (int i = 0; i < friendItems.Count; i++)
        {
            GameObject item = Instantiate(go);
            item.transform.SetParent(_friendList.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.GetComponent<FriendItem>().Data = friendItems[i];

            // Same test that FriendItem.Refresh uses to disable its gift button: a next-available
            // time 120 seconds ahead gives diff 120 and counts; a remaining 0.7 seconds truncates
            // to 0 and does not.
            System.DateTime nextAvailable = Utility.UnixTimeStart.AddSeconds(friendItems[i].timestampNextGiftSendAvailable);
            int diff = (int)(nextAvailable - System.DateTime.UtcNow).TotalSeconds;
            if(diff > 0)
            {
                _giftCounter.Current++;
            }
            _friendItems.Add(item);
        }
        // Waits one frame so the new rows exist in the hierarchy before the layout is forced to
        // rebuild.
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_listTransform);
    }

    private void CleanUpGameObjectList()
    {
        foreach (GameObject item in _friendItems)
        {
            Destroy(item.gameObject);
        }
        _friendItems.Clear();
    }

    public void OnAddFriendClicked()
    {
        _addFriendPopUp.SetActive(true);
    }
}
