/*
 * Shows localized texts one at a time. Execute shows the first key and starts the tap-to-continue
 * animation, and each IncreaseIndex call shows the next key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_17 : TutorialBasePopUp
{
    [SerializeField]
    private List<string> _locaKeys;

    [SerializeField]
    private Text _textReference;

    [SerializeField]
    private Animation _continueTextAnimation;

    private int _contentIndex = 0;

    public override void Execute()
    {
        _textReference.text = Localization.Get(_locaKeys[_contentIndex]);
        _continueTextAnimation.Play("Tutorial_Tap_To_Continue");
    }

    public void IncreaseIndex()
    {
        ++_contentIndex;
        // Stepping past the last key ends the step. With two keys, the second call reaches index 2
        // and calls NextState. Execute needs at least one key.
        if (_contentIndex < _locaKeys.Count)
        {
            _textReference.text = Localization.Get(_locaKeys[_contentIndex]);
        }
        else
        {
            NextState();
        }
    }

    public override void NextState()
    {
        ChangeTutorialState();
    }
}
