/*
 * Splits one leaderboard record between the stats view, which gets position and current and best
 * Elo, and the reward strip, which is driven by best Elo rather than current Elo.
 */
using UnityEngine;

public class LeaderBoardView : MonoBehaviour
{
    [SerializeField] private EloRewardViews _eloRewardViews;
    [SerializeField] private StatsView _leaderBoardStatsView;

    public void Init(RPC_DATA_Leaderboard data)
    {
        _leaderBoardStatsView.Init(
            data.mPosLeaderboardCurrent,
            data.mCurrentElo,
            (uint)data.mBestElo);

        _eloRewardViews.Init(
            data.mRewards,
            (uint)data.mBestElo);
    }
}
