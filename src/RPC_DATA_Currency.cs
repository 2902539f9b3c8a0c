using UnityEngine;

/// <summary>
/// One wallet entry. mCapedAt 0 means uncapped; mHighlighted puts the currency at the top of the
/// inventory.
/// Wire: u32 mCurrent | u32 mCapedAt | u8 mHighlighted (1 = true).
/// </summary>
public class RPC_DATA_Currency
{
    public int mCurrent;
    public int mCapedAt;
    public bool mHighlighted;

    public RPC_DATA_Currency()
    {
    }

    public RPC_DATA_Currency(RPC_Builder b)
    {
        mCurrent = (int)b.Read_UINT4();
        mCapedAt = (int)b.Read_UINT4();
        mHighlighted = b.Read_UINT1() == 1;
    }

    /// <summary>
    /// Adds value; a negative value spends. Unless ignoreCap is set, a gain on a capped currency
    /// stops at the cap, e.g. 90 of 100 plus 25 gives 100. A balance already above the cap is kept.
    /// </summary>
    public void AddCount(int value, bool ignoreCap)
    {
        if (value > 0 && !ignoreCap && mCapedAt > 0)
        {
            value = Mathf.Min(value, Mathf.Max(0, mCapedAt - mCurrent));
        }
        mCurrent += value;
    }

    public string getDataForDebugging()
    {
        return "RPC_DATA_Currency: mCurrent=" + mCurrent + " mCapedAt=" + mCapedAt + " mHighlighted=" + mHighlighted;
    }
}
