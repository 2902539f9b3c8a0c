using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A client setting changed by the server: once the read is confirmed, mValue is stored under
/// mKey in ObscuredPrefs (as an int when it is a whole number, else as a string); an empty mValue
/// deletes the key, e.g. "Workaround_V9_RPC_KEEPER" to clear the keeper again at the next start.
/// Wire: RPC_DATA_Inbox_Item_Base | str8 mKey | str8 mValue.
/// </summary>
public class RPC_DATA_Inbox_Item_ConfigChange : RPC_DATA_Inbox_Item_Base
{
    public string mKey = string.Empty;
    public string mValue = string.Empty;

    public RPC_DATA_Inbox_Item_ConfigChange(RPC_Builder b)
        : base(INBOX_ITEM_TYPE.CLIENT_CONFIG_CHANGE, b)
    {
        mKey = b.Read_STRING();
        mValue = b.Read_STRING();
    }

    public void execute_command()
    {
        int intValue;
        if (mValue.Length == 0)
        {
            ObscuredPrefs.DeleteKey(mKey);
        }
        else if (int.TryParse(mValue, out intValue))
        {
            ObscuredPrefs.SetInt(mKey, intValue);
        }
        else
        {
            ObscuredPrefs.SetString(mKey, mValue);
        }
        Debug.Log("RPC_DATA_Inbox_Item_ConfigChange: " + mKey + "=\"" + mValue + "\"");
    }

    public override string getDataForDebugging()
    {
        return base.getDataForDebugging() + " mKey=" + mKey + " mValue=" + mValue;
    }
}
