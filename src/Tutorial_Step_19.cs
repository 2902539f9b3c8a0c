/*
 * Rewards step: Execute switches the manager's click overlay off and hands the configured reward
 * list to the rewards page. IncreaseIndex and NextState both end in raising the target tutorial
 * state.
 */
using System.Collections.Generic;
using UnityEngine;


public class Tutorial_Step_19  : TutorialBasePopUp {

   

    [Space(10)]
    [Header("BOOSTER 04")]
    [SerializeField]
    private List<TutorialRewardData>        _rewards                = null;
    [SerializeField]
    private TutorialRewardsPage             _rewardsPage            = null;


    #region TUTORIAL BASE POPUP IMPLEMENTATION

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        _rewardsPage.RewardData                     = _rewards;
    }

    public override void NextState()
    {
        ChangeTutorialState();
    }

    public void IncreaseIndex()
    {
        NextState();
    }

    #endregion

}
