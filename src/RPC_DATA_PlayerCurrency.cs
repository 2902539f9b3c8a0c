using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's wallet keyed by currency id (see CURRENCY_LIST: 1 soft, 2 hard, 3 + SET_COLOR the
/// colour tokens, 10 rainbow tokens, higher ids event currencies). mGeneralCap is the cap that the
/// capped currencies share.
/// Wire: u32 mGeneralCap | u8 n × {u16 id | RPC_DATA_Currency}.
/// </summary>
public class RPC_DATA_PlayerCurrency
{
    public int mGeneralCap;
    public Dictionary<int, RPC_DATA_Currency> mData = new Dictionary<int, RPC_DATA_Currency>();

    public RPC_DATA_PlayerCurrency()
    {
    }

    public RPC_DATA_PlayerCurrency(RPC_Builder b)
    {
        mGeneralCap = (int)b.Read_UINT4();
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            int id = b.Read_UINT2();
            mData[id] = new RPC_DATA_Currency(b);
        }
    }

    /// <summary>
    /// A currency the server did not send is added empty and uncapped, so local changes to it are
    /// kept.
    /// </summary>
    public RPC_DATA_Currency getCurrencyByID(int id)
    {
        if (!mData.ContainsKey(id))
        {
            mData[id] = new RPC_DATA_Currency();
        }
        return mData[id];
    }

    /// <summary>
    /// Credits a currency reward; the gain stops at the currency's cap.
    /// </summary>
    public void addCurrency(int subType, int count, GAME_PAGES caller)
    {
        getCurrencyByID(subType).AddCount(count, false);
        Debug.Log("RPC_DATA_PlayerCurrency: currency " + subType + " +" + count + " from " + caller + " = " + mData[subType].mCurrent);
    }

    public void increaseCap(int subType, int count)
    {
        getCurrencyByID(subType).mCapedAt += count;
    }

    /// <summary>
    /// Raises the general cap and the cap of every capped currency; uncapped ones stay uncapped.
    /// </summary>
    public void increaseCapAll(int count)
    {
        mGeneralCap += count;
        foreach (RPC_DATA_Currency currency in mData.Values)
        {
            if (currency.mCapedAt > 0)
            {
                currency.mCapedAt += count;
            }
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_PlayerCurrency:\n";
        retVal += " mGeneralCap=" + mGeneralCap + "\n";
        foreach (var kvp in mData)
        {
            retVal += " mData[" + kvp.Key + "]=" + kvp.Value.getDataForDebugging() + "\n";
        }
        return retVal;
    }
}
