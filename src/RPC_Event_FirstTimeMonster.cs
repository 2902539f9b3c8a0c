/*
 * Holds a server-to-client event that names a monster id and its list of rewards. After
 * base(stream) has run, the stream constructor reads a four-byte monster id, a one-byte reward
 * count, then that many RewardItem entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class RPC_Event_FirstTimeMonster : RPCDirection_to_Client
{
    public uint mIDMonster = 0;
    public List<RewardItem> rewards = new List<RewardItem>();

    public RPC_Event_FirstTimeMonster() : base(FL_RPCTYPE.FL_RPCTYPE_EVENT_FIRSTTIMEMONSTER)
    {
    }

    public RPC_Event_FirstTimeMonster(byte[] stream) : base(stream)
    {
        mIDMonster = builder.Read_UINT4();

        int count_rewards = builder.Read_UINT1();
        // Each RewardItem is built from the same builder, so entries are read back to back in
        // stream order. A count of 0 leaves the list empty.
        for (int i = 0; i < count_rewards; ++i)
        {
            rewards.Add(new RewardItem(builder));
        }
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_SS_FirstTimeMonster:\n";
        strResult += "RPC_SIZE=" + RPC_SIZE + "\n";
        strResult += "mIDMonster=" + mIDMonster + "\n";
        strResult += "countRewards=" + rewards.Count + "\n";
        for (int i = 0; i < rewards.Count; ++i)
        {
            strResult += i + ") " + rewards[i].getDataForDebugging() + "\n" ;
        }

        return strResult;
    }
}
