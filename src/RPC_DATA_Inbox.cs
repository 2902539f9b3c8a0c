using System.Collections.Generic;

/// <summary>
/// The player's inbox. Each item starts with its INBOX_ITEM_TYPE, which picks the class that
/// reads the rest; unlisted types are plain RPC_DATA_Inbox_Item_Base.
/// Wire: u32 mTimestampInboxFrom | u16 mTotalCountUnreaded | u8 n × {u8 INBOX_ITEM_TYPE | item}.
/// </summary>
public class RPC_DATA_Inbox
{
    public uint mTimestampInboxFrom;
    public int mTotalCountUnreaded;
    public List<RPC_DATA_Inbox_Item_Base> mInboxItems = new List<RPC_DATA_Inbox_Item_Base>();

    public RPC_DATA_Inbox()
    {
    }

    public RPC_DATA_Inbox(RPC_Builder b)
    {
        mTimestampInboxFrom = b.Read_UINT4();
        mTotalCountUnreaded = b.Read_UINT2();
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            var type = (INBOX_ITEM_TYPE)b.Read_UINT1();
            switch (type)
            {
                case INBOX_ITEM_TYPE.FRIENDLIST_GIFT:
                    mInboxItems.Add(new RPC_DATA_Inbox_Item_FriendlistGift(b));
                    break;
                case INBOX_ITEM_TYPE.CLIENT_CONFIG_CHANGE:
                    mInboxItems.Add(new RPC_DATA_Inbox_Item_ConfigChange(b));
                    break;
                default:
                    mInboxItems.Add(new RPC_DATA_Inbox_Item_Base(type, b));
                    break;
            }
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_Inbox:\n";
        retVal += " mTimestampInboxFrom=" + mTimestampInboxFrom + "\n";
        retVal += " mTotalCountUnreaded=" + mTotalCountUnreaded + "\n";
        for (int i = 0; i < mInboxItems.Count; i++)
        {
            retVal += i + ") " + mInboxItems[i].getDataForDebugging() + "\n";
        }
        return retVal;
    }
}
