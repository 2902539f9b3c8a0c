using System.Collections.Generic;

/// <summary>
/// One level-up: the XP state of the new level and the rewards granted for reaching it.
/// Wire: RPC_DATA_XP | u8 n × RewardItem.
/// </summary>
public class RPC_DATA_XP_LevelUp : RPC_DATA_XP
{
    public List<RewardItem> mRewards = new List<RewardItem>();

    public RPC_DATA_XP_LevelUp(RPC_Builder b)
        : base(b)
    {
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mRewards.Add(new RewardItem(b));
        }
    }

    public override string getDataForDebugging()
    {
        string retVal = "RPC_DATA_XP_LevelUp:\n";
        retVal += base.getDataForDebugging();
        for (int i = 0; i < mRewards.Count; i++)
        {
            retVal += " mRewards[" + i + "]=" + mRewards[i].getDataForDebugging() + "\n";
        }
        return retVal;
    }
}
