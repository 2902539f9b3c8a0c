/// <summary>
/// A portal reward: the count is rolled between mMin and mMax, and mWeight is its share of the
/// loadout's roll range.
/// Wire: RewardItem | u16 mMin | u16 mMax | u8 mWeight.
/// </summary>
public class RPC_DATA_MinigameRewardItem : RewardItem
{
    public int mMin;
    public int mMax;
    public int mWeight;

    public RPC_DATA_MinigameRewardItem(RPC_Builder b)
        : base(b)
    {
        mMin = b.Read_UINT2();
        mMax = b.Read_UINT2();
        mWeight = b.Read_UINT1();
    }

    public override string getDataForDebugging()
    {
        return "RPC_DATA_MinigameRewardItem: " + base.getDataForDebugging() + " mMin=" + mMin + " mMax=" + mMax + " mWeight=" + mWeight;
    }
}
