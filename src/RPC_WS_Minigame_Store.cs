/*
 * Client-to-server report of a finished minigame, holding the player id, currency amounts spent,
 * reward items collected and the number of rerolls. Callers construct it with the id and reroll
 * count and add currencies and items. getByteArray then writes these after the base header in that
 * order.
 */
using System;
using System.Collections.Generic;

public class RPC_WS_Minigame_Store : RPCDirection_to_Server
{
    uint mIDPlayer = 0;
    List<RewardItem> mRewardsCollected = new List<RewardItem>();
    Dictionary<SHOP_CURRENCY, UInt16> mCurrencysUsed = new Dictionary<SHOP_CURRENCY, UInt16>();
    int mCountRerolls = 0;

    public RPC_WS_Minigame_Store() : base(FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_STORE, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        
    }
    
    public RPC_WS_Minigame_Store(uint idPlayer, int countRerolls = 0) : base(FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_STORE, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.mIDPlayer = idPlayer;
        this.mCountRerolls = countRerolls;
    }

    public void AddCurrencyUsed(SHOP_CURRENCY c, int count)
    {
        // Repeated calls for one currency add up, so 3 then 5 store 8. The sum is kept as a
        // ushort, so it wraps past 65535, and a negative count turns into a large value.
        if (mCurrencysUsed.ContainsKey(c))
            mCurrencysUsed[c] += (ushort)count;
        else
            mCurrencysUsed[c] = (ushort)count;
    }

    public void AddRewardItem(RewardItem ri)
    {
        mRewardsCollected.Add(ri);
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        
        this.AddTo(b);
        
        b.Write_UINT4(this.mIDPlayer);

        // Counts are written as one byte each, so more than 255 currencies or reward items would
        // wrap.
        Byte len = (Byte)this.mCurrencysUsed.Count;
        b.Write_UINT1(len);
        foreach( KeyValuePair<SHOP_CURRENCY, UInt16> t1 in this.mCurrencysUsed)
        {
            b.Write_UINT1((Byte)t1.Key);
            b.Write_UINT2(t1.Value);
        }

        len = (Byte)this.mRewardsCollected.Count;
        b.Write_UINT1(len);
        foreach (RewardItem ri in this.mRewardsCollected)
        {
            ri.AddTo(b);
        }
        
        // Rerolls also go out as a single byte.
        b.Write_UINT1((Byte)this.mCountRerolls);
        b.FillSizePlaceholder();
        return b.GetStream();
    }

    public override string getDataForDebugging()
    {
        string s = "RPC_WS_Minigame_Get:\n";
        
        s += "mIDPlayer = " + this.mIDPlayer + "\n";

        foreach(KeyValuePair<SHOP_CURRENCY,UInt16> t1 in this.mCurrencysUsed)
        {
            s += "mCurrencysUsed[" + t1.Key + "] = " + t1.Value + "\n";
        }

        for (int i = 0; i < this.mRewardsCollected.Count; i++)
        {
            s += i + ")" + mRewardsCollected[i].getDataForDebugging() + "\n";
        }

        s += "mCountRerolls = " + this.mCountRerolls + "\n";
        
        return s;
    }
}
