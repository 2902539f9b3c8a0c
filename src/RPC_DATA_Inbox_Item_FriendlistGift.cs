/// <summary>
/// A gift from a friend; mSenderName fills the "{x}" of the text.
/// Wire: RPC_DATA_Inbox_Item_Base | str8 mSenderName.
/// </summary>
public class RPC_DATA_Inbox_Item_FriendlistGift : RPC_DATA_Inbox_Item_Base
{
    public string mSenderName = string.Empty;

    public RPC_DATA_Inbox_Item_FriendlistGift(RPC_Builder b)
        : base(INBOX_ITEM_TYPE.FRIENDLIST_GIFT, b)
    {
        mSenderName = b.Read_STRING();
    }

    public override string getDataForDebugging()
    {
        return base.getDataForDebugging() + " mSenderName=" + mSenderName;
    }
}
