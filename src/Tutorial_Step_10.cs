/*
 * Tutorial popup that hands its serialized reward list to the rewards page and moves on when
 * advanced.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Step_10 : TutorialBasePopUp
{
    [Space(10f)]
    [Header("BOOSTER 3")]
    [SerializeField]
    private List<TutorialRewardData> _rewards;
    [SerializeField]
    private TutorialRewardsPage _rewardsPage;

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);

        _rewardsPage.RewardData = _rewards;
    }

    public override void NextState()
    {
        ChangeTutorialState();
    }

    /// <summary>
    /// forceUpdate is ignored; every call advances the tutorial state.
    /// </summary>
    public void IncreaseIndex(bool forceUpdate = false)
    {
        NextState();
    }
}
