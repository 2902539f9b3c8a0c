/*
 * Hands the serialized reward list to the rewards page with the click overlay off, and moves to
 * the next tutorial state on NextState.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Step_05 : TutorialBasePopUp
{
    [Space(10)][Header("BOOSTER 2")][SerializeField] List<TutorialRewardData> _rewards;

	[SerializeField] TutorialRewardsPage _rewardsPage; 

    public override void Execute()
    {
		SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        _rewardsPage.RewardData = _rewards;
    }

    public override void NextState()
	{
        ChangeTutorialState();
	}
}
