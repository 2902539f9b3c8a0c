/*
 * Registration step: Execute hands off to the tutorial manager's OnRegister, and IncreaseIndex and
 * NextState do nothing, so this class raises no state change.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_23 : TutorialBasePopUp
{
    #region TUTORIAL BASE POPUP IMPLEMENTATION

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.OnRegister();
    }

    public void IncreaseIndex()
    {

    }

    public override void NextState()
    {
    }

    #endregion


}
