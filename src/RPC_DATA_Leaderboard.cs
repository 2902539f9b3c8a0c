/*
 * Decodes the season leaderboard from an RPC_Builder and prints it for debugging. The reading
 * constructor consumes the stream strictly in wire order: four scalars, then three lists, each
 * with a length prefix, whose elements parse themselves from the same builder, so a mismatch in
 * any element shifts every later read. The parameterless constructor gives zero values and empty,
 * non-null lists.
 */
using System.Collections.Generic;

/// <summary>
/// The season leaderboard: the player's Elo and rank in the current and the previous season, the
/// rows of both tables and the Elo milestone rewards.
/// Wire: f32 mCurrentElo | f32 mBestElo | u32 mPosLeaderboardCurrent | u32 mPosLeaderboardPrev |
/// u8 n × RPC_DATA_Leaderboard_Element (current) | u8 n × RPC_DATA_Leaderboard_Element (previous) |
/// u8 n × RPC_DATA_Leaderboard_Reward.
/// </summary>
public class RPC_DATA_Leaderboard
{
    public float mCurrentElo;
    public float mBestElo;
    public uint mPosLeaderboardCurrent;
    public uint mPosLeaderboardPrev;
    public List<RPC_DATA_Leaderboard_Element> mLeaderboardCurrent = new List<RPC_DATA_Leaderboard_Element>();
    public List<RPC_DATA_Leaderboard_Element> mLeaderboardPrev = new List<RPC_DATA_Leaderboard_Element>();
    public List<RPC_DATA_Leaderboard_Reward> mRewards = new List<RPC_DATA_Leaderboard_Reward>();

    public RPC_DATA_Leaderboard()
    {
    }

    public RPC_DATA_Leaderboard(RPC_Builder b)
    {
        mCurrentElo = b.Read_FLOAT4();
        mBestElo = b.Read_FLOAT4();
        mPosLeaderboardCurrent = b.Read_UINT4();
        mPosLeaderboardPrev = b.Read_UINT4();

        // Each count is a single byte, so a list holds 0 to 255 entries; a count of 0 adds nothing
        // and leaves that list empty.
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mLeaderboardCurrent.Add(new RPC_DATA_Leaderboard_Element(b));
        }
        count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mLeaderboardPrev.Add(new RPC_DATA_Leaderboard_Element(b));
        }
        // The rewards come after both tables, so reading them any earlier would misparse the
        // stream.
        count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mRewards.Add(new RPC_DATA_Leaderboard_Reward(b));
        }
    }

    /// <summary>
    /// Lists the scalars first, then one line per entry in the order current, previous, rewards,
    /// each with its index in brackets, e.g. " mRewards[0]=...".
    /// </summary>
    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_Leaderboard:\n";
        retVal += " mCurrentElo=" + mCurrentElo + "\n";
        retVal += " mBestElo=" + mBestElo + "\n";
        retVal += " mPosLeaderboardCurrent=" + mPosLeaderboardCurrent + "\n";
        retVal += " mPosLeaderboardPrev=" + mPosLeaderboardPrev + "\n";
        for (int i = 0; i < mLeaderboardCurrent.Count; i++)
        {
            retVal += " mLeaderboardCurrent[" + i + "]=" + mLeaderboardCurrent[i].getDataForDebugging() + "\n";
        }
        for (int i = 0; i < mLeaderboardPrev.Count; i++)
        {
            retVal += " mLeaderboardPrev[" + i + "]=" + mLeaderboardPrev[i].getDataForDebugging() + "\n";
        }
        for (int i = 0; i < mRewards.Count; i++)
        {
            retVal += " mRewards[" + i + "]=" + mRewards[i].getDataForDebugging() + "\n";
        }
        return retVal;
    }
}
