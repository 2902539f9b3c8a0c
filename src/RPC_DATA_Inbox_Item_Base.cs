/// <summary>
/// One inbox message; mHead and mText are localisation keys. The type byte is read by
/// RPC_DATA_Inbox before the item.
/// Wire: u32 mID | str8 mHead | str8 mText.
/// </summary>
public class RPC_DATA_Inbox_Item_Base
{
    public uint mID;
    public string mHead = string.Empty;
    public string mText = string.Empty;
    public INBOX_ITEM_TYPE mType;

    public RPC_DATA_Inbox_Item_Base(INBOX_ITEM_TYPE type, RPC_Builder b)
    {
        mType = type;
        mID = b.Read_UINT4();
        mHead = b.Read_STRING();
        mText = b.Read_STRING();
    }

    public virtual string getDataForDebugging()
    {
        return "RPC_DATA_Inbox_Item_Base: mType=" + mType + " mID=" + mID + " mHead=" + mHead + " mText=" + mText;
    }
}
