/// <summary>
/// An Elo milestone of the season and the skin its reward view uses.
/// Wire: u16 mEloToReach | u8 mSkin.
/// </summary>
public class RPC_DATA_Leaderboard_Reward
{
    public uint mEloToReach;
    public LEADERBOARD_REWARD_SKIN_COMBAT mSkin;

    public RPC_DATA_Leaderboard_Reward(RPC_Builder b)
    {
        mEloToReach = b.Read_UINT2();
        mSkin = (LEADERBOARD_REWARD_SKIN_COMBAT)b.Read_UINT1();
    }

    public string getDataForDebugging()
    {
        return "RPC_DATA_Leaderboard_Reward: mEloToReach=" + mEloToReach + " mSkin=" + mSkin;
    }
}
