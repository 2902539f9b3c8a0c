/*
 * Turns the click overlay off on start and changes tutorial state when IncreaseIndex is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_12 : TutorialBasePopUp
{
    public override void Execute()
    {
        TutorialManager.Instance.ActivateClickOverlay(false);
    }

    public void IncreaseIndex()
    {
        NextState();
    }

    public override void NextState()
    {
        ChangeTutorialState();
    }
}
