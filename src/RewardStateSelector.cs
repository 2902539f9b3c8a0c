/*
 * Switches which GameObjects are active to match a reward type. Every listed object is turned off
 * first, and then only groups whose Type matches and whose page restriction fits
 * RewardsPage.IsMinigame are turned on. Awake applies the invalid type, so only entries keyed to
 * that type start visible.
 */
using UnityEngine;

public class RewardStateSelector : MonoBehaviour
{
    [System.Serializable]
    public class RewardTypeGameObject
    {
        /// <summary>
        /// NotExclusive groups show on both pages; the other two show only on the rewards page or
        /// only in the minigame.
        /// </summary>
        public enum PageTypeExclusive
        {
            NotExclusive,
            RewardsPageExclusive,
            MiniGameExclusive
        };

        public REWARD_TYPE Type;
        public PageTypeExclusive Exclusive;
        public GameObject[] GameObjects;
    }

    [SerializeField]
    private RewardTypeGameObject[] _rewardTypeGameObjects;
    private RewardTypeGameObject[] RewardTypeGameObjects { get { return _rewardTypeGameObjects; } set { _rewardTypeGameObjects = value; } }

    private REWARD_TYPE _state;

    public void SetState(REWARD_TYPE type, int subType)
    {
        _state = type;
        // Turning everything off first lets an object listed under several entries end up active
        // if any matching entry lists it.
        for (int i = 0; i < RewardTypeGameObjects.Length; ++i)
        {
            RewardTypeGameObject rewardTypeGameObject = RewardTypeGameObjects[i];
            for (int y = 0; y < rewardTypeGameObject.GameObjects.Length; ++y)
            {
                rewardTypeGameObject.GameObjects[y].SetActive(false);
            }
        }

        for (int i = 0; i < RewardTypeGameObjects.Length; ++i)
        {
            RewardTypeGameObject rewardTypeGameObject = RewardTypeGameObjects[i];

            if (rewardTypeGameObject.Type != type ||
                rewardTypeGameObject.Exclusive == RewardTypeGameObject.PageTypeExclusive.RewardsPageExclusive && RewardsPage.IsMinigame ||
                rewardTypeGameObject.Exclusive == RewardTypeGameObject.PageTypeExclusive.MiniGameExclusive && !RewardsPage.IsMinigame)
            {
                continue;
            }

            for (int y = 0; y < rewardTypeGameObject.GameObjects.Length; ++y)
            {
                rewardTypeGameObject.GameObjects[y].SetActive(true);
            }
        }
    }

    private void Awake()
    {
        SetState(REWARD_TYPE.REWARD_TYPE_INVALIDE, 0);
    }
}
