using System.Collections.Generic;

/// <summary>
/// Server XP tables: the XP each source gives and the multiplier per creature tier. A repeated key
/// replaces the earlier value.
/// Wire: u8 n × {u8 EXP_SOURCES | u16 xp} | u8 m × {u8 tier | u32 multiplier}.
/// </summary>
public class RPC_DATA_Core_XP
{
    public Dictionary<EXP_SOURCES, ushort> mXpSources = new Dictionary<EXP_SOURCES, ushort>();
    public Dictionary<uint, uint> mTierModifier = new Dictionary<uint, uint>();

    public RPC_DATA_Core_XP()
    {
    }

    public RPC_DATA_Core_XP(RPC_Builder b)
    {
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            var source = (EXP_SOURCES)b.Read_UINT1();
            mXpSources[source] = b.Read_UINT2();
        }

        count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            uint tier = b.Read_UINT1();
            mTierModifier[tier] = b.Read_UINT4();
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_Core_XP:\n";
        foreach (var kvp in mXpSources)
        {
            retVal += " mXpSources[" + kvp.Key + "]=" + kvp.Value + "\n";
        }
        foreach (var kvp in mTierModifier)
        {
            retVal += " mTierModifier[" + kvp.Key + "]=" + kvp.Value + "\n";
        }
        return retVal;
    }
}
