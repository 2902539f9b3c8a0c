/*
 * Shows a sequence of image-and-text pages, pairing _textures and _locaKeys by index. Execute
 * shows the page at the current index and starts the tap-to-continue animation. Each IncreaseIndex
 * advances one page, and stepping past the last texture moves the tutorial to its next state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_01 : TutorialBasePopUp
{
    #region Variables
    [SerializeField] private List<Texture2D> _textures;
    [SerializeField] private List<string> _locaKeys;

    [SerializeField] private RawImage _imageReference;
    [SerializeField] private Text _textReference;
    [SerializeField] private Animation _continueTextAnimation;

    private int _contentIndex = 0;
    #endregion

    #region MonoBehaviour Functions
    public override void Execute()
    {
        _imageReference.texture = _textures[_contentIndex];
        _textReference.text = Localization.Get(_locaKeys[_contentIndex]);

        _continueTextAnimation.Play("Tutorial_Tap_To_Continue");
    }
    #endregion

    #region Core Functions
    /// <summary>
    /// Only _textures.Count bounds the index, so _locaKeys needs at least as many entries as
    /// _textures.
    /// </summary>
    public void IncreaseIndex()
    {
        _contentIndex++;

        if (_contentIndex < _textures.Count)
        {
            _imageReference.texture = _textures[_contentIndex];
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
    #endregion

    #region Events
    #endregion
}
