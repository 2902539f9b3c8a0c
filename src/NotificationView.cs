/*
 * Builds the inbox list. Init picks either the first _amountItemsToDisplay items or all of them,
 * and sets the "more" button and empty-inbox marker. A coroutine then clears the old rows, loads
 * the row prefab from an asset bundle, creates one Notification per item, and asks PlayerDexPage
 * to rebuild. When any row reports a deletion, the stored unread count drops by one and the inbox
 * is requested again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationView : MonoBehaviour
{
    [SerializeField]
    private VerticalLayoutGroup _itemList;

    [SerializeField]
    private GameObject _moreButton;

    [SerializeField]
    private GameObject _emptyInbox;

    [SerializeField]
    private uint _amountItemsToDisplay;

    private bool _showAllActive;

    private List<GameObject> _inboxItems = new List<GameObject>();

    /// <summary>
    /// The subscription to the static event is made here and removed in OnDestroy, so a destroyed
    /// view is never called back.
    /// </summary>
    void Start()
    {
        Notification.OnInboxItemDeletedEvent += OnItemDelete;
    }


    /// <summary>
    /// Example: with 5 items, a limit of 3 and showAll false, the first 3 are shown and the more
    /// button is on. With 2 items, both are shown and the button is off. With 0 items, the empty
    /// marker turns on. When showAll is true, toDisplay refers to the caller's list itself rather
    /// than a copy.
    /// </summary>
    public void Init(List<RPC_DATA_Inbox_Item_Base> inboxItems, bool showAll)
    {
        _showAllActive = showAll;
        List<RPC_DATA_Inbox_Item_Base> toDisplay = new List<RPC_DATA_Inbox_Item_Base>();
        if (!showAll)
        {

            for (int i = 0; i < _amountItemsToDisplay; i++)
            {
                if(i < inboxItems.Count)
                {
                    toDisplay.Add(inboxItems[i]);
                }
            }

        }
        else
        {
            toDisplay = inboxItems;
        }
        _moreButton.SetActive(inboxItems.Count > _amountItemsToDisplay && !showAll);

        _emptyInbox.SetActive(inboxItems.Count == 0);
        StartCoroutine(InitNotificationViews(toDisplay));
    }

    private void CleanUpGameObjectList()
    {
        foreach (GameObject item in _inboxItems)
        {
            Destroy(item.gameObject);
        }

        _inboxItems.Clear();
    }


    private IEnumerator InitNotificationViews(List<RPC_DATA_Inbox_Item_Base> inboxItems)
    {
        // Old rows are destroyed before the prefab loads, so a new Init replaces the list instead
        // of appending to it.
        CleanUpGameObjectList();
        GameObject go = null;
        // Waits until the download coroutine finishes; its callback stores the prefab in go before
        // the loop uses it.
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("mainmenuplayerdex.core", "InboxItem.prefab", (GameObject value) =>
        {
            go = value;
        }, false));

        for (int i = 0; i < inboxItems.Count; i++)
        {
            GameObject notification = Instantiate(go);
            notification.transform.SetParent(_itemList.transform);
            notification.transform.localScale = Vector3.one;
            notification.transform.localPosition = Vector3.zero;
            notification.GetComponent<Notification>().Init(inboxItems[i]);
            _inboxItems.Add(notification);
        }

        // Waits one frame after the rows are created before PlayerDexPage rebuilds.
        yield return null;
        SingletonMonobehaviour<PlayerDexPage>.Instance.Rebuild();

    }

    /// <summary>
    /// Decrements the unread count stored under "mTotalCountUnreaded" with no lower bound, then
    /// requests the inbox again for the current player.
    /// </summary>
    public void OnItemDelete()
    {
        Canvas.ForceUpdateCanvases();
        int mTotalCountUnreaded = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("mTotalCountUnreaded");
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("mTotalCountUnreaded", mTotalCountUnreaded - 1);
        RPC_PS_Inbox_Get rpc_inbox = new RPC_PS_Inbox_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
        LIVE_TCP_Connection_PS.instance.SendToPS(rpc_inbox, false);
    }
    private void OnDestroy()
    {
        Notification.OnInboxItemDeletedEvent -= OnItemDelete;
    }
}
