/*
 * Tutorial step that passes its serialized reward list to a TutorialRewardsPage and turns off the
 * click overlay. IncreaseIndex and NextState both simply advance the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Step_03 : TutorialBasePopUp
{
    #region SerializeFields

    [Space(10), Header("BOOSTER 1")]
    [SerializeField] private List<TutorialRewardData> _rewards;
    [SerializeField] private TutorialRewardsPage _rewardsPage;

    #endregion

    #region Variables

    #endregion

    #region MonoBehaviour Functions

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        // Assigns the same list reference, so the page reads this step's _rewards directly; this
        // must happen before the page's Start reads RewardData.
        _rewardsPage.RewardData = _rewards;
    }
    #endregion

    #region Core Functions

    public override void NextState()
    {
        ChangeTutorialState();
    }

    public void IncreaseIndex()
    {
        NextState();
    }
    #endregion

    #region Events
    #endregion
}
