/*
 * Shows a window of four Elo rewards: Init gets a start index from the reached Elo, looks up each
 * reward's sprites by skin in the inspector table, and fills the four view holders in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class EloRewardViews : MonoBehaviour
{
    [SerializeField] private List<LeaderBoardRewardData> _leaderBoardRewardData = new List<LeaderBoardRewardData>();
    [System.Serializable]
    private struct LeaderBoardRewardData
    {
        public LEADERBOARD_REWARD_SKIN_COMBAT skin;
        public Sprite backgroundImage;
        public Sprite decorationImage;
    }

    [SerializeField] private List<EloRewardViewHolder> _listEloRewardViewHolders = new List<EloRewardViewHolder>();

    public void Init(
        List<RPC_DATA_Leaderboard_Reward> rewards,
        uint reachedElo)
    {
        // Needs at least four rewards and four view holders, because the loop reads entries index
        // through index+3.
        int index = GetStartIndex(rewards, reachedElo);

        int viewIndex = 0;
        for(int i = index; i < index + 4; i++)
        {
            LeaderBoardRewardData rewardData = GetDataBySkin(rewards[i].mSkin);
            _listEloRewardViewHolders[viewIndex].Init(
                rewards[i].mEloToReach,
                rewardData.backgroundImage,
                rewardData.decorationImage,
                (reachedElo >= rewards[i].mEloToReach));
            viewIndex++;
        }
    }

    /// <summary>
    /// Scans from the last reward back to the first and returns the highest index whose threshold
    /// is reached and which still leaves four entries; with thresholds 100..600 in steps of 100 and
    /// Elo 450, index 3 (400) is skipped because 3 &gt; 6-4, so 2 is returned and 300..600 are
    /// shown; if no threshold is reached, the result is 0.
    /// </summary>
    private int GetStartIndex(List<RPC_DATA_Leaderboard_Reward> rewards, uint reachedElo)
    {
        for(int i = rewards.Count - 1; i >= 0; i--)
        {
            if(reachedElo >= rewards[i].mEloToReach && i <= rewards.Count - 4)
            {
                return i;
            }
        }
        return 0;
    }

    private LeaderBoardRewardData GetDataBySkin(LEADERBOARD_REWARD_SKIN_COMBAT skin)
    {
        foreach(LeaderBoardRewardData data in _leaderBoardRewardData)
        {
            if(data.skin == skin)
            {
                return data;
            }
        }
        // An unmatched skin falls back to the first table entry, so the table needs at least one
        // entry.
        return _leaderBoardRewardData[0];
    }
}
