/*
 * Shows one inbox entry and handles a tap on it. Init puts localized header and body text in
 * place, grows the body text, background image and layout height when the text is taller than its
 * rect, then applies the sprites and header colour that match the item's type. OnClick sends a
 * read-item message with the player ID and item ID. Text items are removed at once and announced
 * through the static event. Other types wait for a network reply: a purchase reply fills
 * RewardsPage and switches to the rewards state once page transitions end, and a successful
 * received-state reply for this item runs the config item's command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Notification : MonoBehaviour
{

    [SerializeField]
    private Image _leftIcon;
    [SerializeField]
    private Image _rightIcon;
    [SerializeField]
    private Image _header;
    [SerializeField]
    private Text _headerText;
    [SerializeField]
    private Text _bodyText;
    [SerializeField]
    private Image _bodyImage;

    [SerializeField]
    private List<NotificationIcons> _notificationIcons;

    /// <summary>
    /// Static, so every Notification shares one event. It starts with an empty delegate, so
    /// invoking it with no subscribers does not throw.
    /// </summary>
    public static event OnInboxItemDeleted OnInboxItemDeletedEvent = () => { };

    /// <summary>
    /// Saved by Init so that OnClick and the reply handlers can read the item's type and ID later.
    /// </summary>
    private RPC_DATA_Inbox_Item_Base _data;


    public void Init(RPC_DATA_Inbox_Item_Base item)
    {
        _data = item;
        _headerText.text = Localization.Get(item.mHead);
        // Friend-list gifts are downcast so the sender name can replace the "{x}" placeholder in
        // the localized body; all other types show the localized text unchanged.
        if(item.mType == INBOX_ITEM_TYPE.FRIENDLIST_GIFT)
        {
            RPC_DATA_Inbox_Item_FriendlistGift rpc = (RPC_DATA_Inbox_Item_FriendlistGift)item;
            string bodyWithFriendListName = Localization.Get(item.mText).Replace("{x}", rpc.mSenderName);
            _bodyText.text = bodyWithFriendListName;
        }
        else
        {
            _bodyText.text = Localization.Get(item.mText);
        }
        
        RectTransform textRect = _bodyText.gameObject.GetComponent<RectTransform>();
        // The row only ever grows. For example, with a rect height of 150 and a preferredHeight of
        // 200, the text rect becomes 200 tall, and both the body image and this row's
        // LayoutElement become 310 (200 + 110). When the text already fits, every size stays as it
        // is.
        if(textRect.rect.height < _bodyText.preferredHeight)
        {
            textRect= _bodyText.gameObject.GetComponent<RectTransform>();
            textRect.sizeDelta = new Vector2(textRect.rect.width, _bodyText.preferredHeight);

            RectTransform imageRect = _bodyImage.gameObject.GetComponent<RectTransform>();
            imageRect.sizeDelta = new Vector2(imageRect.rect.width, _bodyText.preferredHeight + 110);

            this.GetComponent<LayoutElement>().preferredHeight = _bodyText.preferredHeight + 110;
        }

        // Type visuals come last; they depend only on mType, not on the text layout above.
        InitIcons(item.mType);
    }
 

    private void InitIcons(INBOX_ITEM_TYPE type)
    {
        NotificationIcons notificationIcons = GetNotificationIconsByType(type);
        _leftIcon.sprite = notificationIcons.leftIcon;
        _rightIcon.sprite = notificationIcons.rightIcon;
        _header.sprite = notificationIcons.header;
        _headerText.color = notificationIcons.headerTextColor;
    }


    /// <summary>
    /// Linear search in which the first entry with a matching type wins. When no entry matches,
    /// default(NotificationIcons) is returned and InitIcons reads its fields directly.
    /// </summary>
    private NotificationIcons GetNotificationIconsByType(INBOX_ITEM_TYPE type)
    {
        foreach (NotificationIcons notificationIcons in _notificationIcons)
        {
            if(notificationIcons.type == type)
            {
                return notificationIcons;
            }
        }

        return default(NotificationIcons);
    }

    /// <summary>
    /// Only TEXT items remove themselves here. Tutorial, reward and gift items subscribe to the
    /// purchase reply. Config changes subscribe to the received-state reply. Types not listed do
    /// nothing.
    /// </summary>
    public void OnClick()
    {
        switch(_data.mType)
        {
            case INBOX_ITEM_TYPE.TEXT:
                RPC_PS_Inbox_ReadItem rpc_item = new RPC_PS_Inbox_ReadItem(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _data.mID);
                LIVE_TCP_Connection_PS.instance.SendToPS(rpc_item, true);
                // Destroy takes effect after the current frame's update, so listeners of the event
                // raised next still run while this object exists.
                Destroy(this.gameObject);
                OnInboxItemDeletedEvent();
                break;

            case INBOX_ITEM_TYPE.DAILY_LOGIN_TUTORIAL:
                // The handler is attached before the message goes out, so it is already listening
                // when the reply arrives.
                NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent += OnShopOfferBought;
                RPC_PS_Inbox_ReadItem tutorialReadItem = new RPC_PS_Inbox_ReadItem(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _data.mID);
                LIVE_TCP_Connection_PS.instance.SendToPS(tutorialReadItem, true);
                break;

            case INBOX_ITEM_TYPE.REWARD:
                NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent += OnShopOfferBought;
                RPC_PS_Inbox_ReadItem rewardReadItem = new RPC_PS_Inbox_ReadItem(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _data.mID);
                LIVE_TCP_Connection_PS.instance.SendToPS(rewardReadItem, true);
                break;

            case INBOX_ITEM_TYPE.CLIENT_CONFIG_CHANGE:
                // Removing before adding means a repeated click leaves one subscription, not two.
                NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnReceiveState;
                NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnReceiveState;
                RPC_PS_Inbox_ReadItem configReadItem = new RPC_PS_Inbox_ReadItem(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _data.mID);
                LIVE_TCP_Connection_PS.instance.SendToPS(configReadItem, true);
                break;
            case INBOX_ITEM_TYPE.FRIENDLIST_GIFT:
                NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent += OnShopOfferBought;
                RPC_PS_Inbox_ReadItem giftReadItem = new RPC_PS_Inbox_ReadItem(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, _data.mID);
                LIVE_TCP_Connection_PS.instance.SendToPS(giftReadItem, true);
                break;
        }
    }

    /// <summary>
    /// This handler sees every received-state reply. It acts only on a successful inbox read-item
    /// whose additional_value equals this item's ID. It then unsubscribes and runs the command. The
    /// cast holds because only CLIENT_CONFIG_CHANGE clicks attach this handler.
    /// </summary>
    private void OnReceiveState(RPC_Received_State rpc)
    {
        if (rpc.received_rpc == FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_READITEM && rpc.receive_state == RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS)
        {
            if(rpc.additional_value == _data.mID)
            {
                NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnReceiveState;
                RPC_DATA_Inbox_Item_ConfigChange storedInboxData = (RPC_DATA_Inbox_Item_ConfigChange)_data;
                storedInboxData.execute_command();
            }
        }
    }

    /// <summary>
    /// Unsubscribes on the first purchase reply it receives, then fills RewardsPage's static fields
    /// from that reply's rewards before hiding the main menu holder.
    /// </summary>
    private void OnShopOfferBought(RPC_SS_Buyed rpc)
    {
        NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent -= OnShopOfferBought;
        RewardsPage.IsMinigame = false;
        RewardsPage.RewardData = rpc.rewards;
        
        RewardsPage.LocaKey = null;

        MainMenuHolder.Instance.SetHolderActive(false);
        StartCoroutine(DeferredPageTransition());
    }

    /// <summary>
    /// Polls at the end of every frame until PageLoader.ActiveTransition is false, so the switch to
    /// REWARDS starts only after any running transition has ended.
    /// </summary>
    private IEnumerator DeferredPageTransition()
    {
        while (PageLoader.ActiveTransition)
        {
            yield return new WaitForEndOfFrame();
        }

        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
    }

    /// <summary>
    /// Both handlers are removed whether or not they were attached, so a row destroyed while it
    /// waits for a reply is not called afterwards.
    /// </summary>
    private void OnDestroy()
    {
        NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED).GenericRPCEvent -= OnShopOfferBought;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnReceiveState;
    }

}
