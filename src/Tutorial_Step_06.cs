/*
 * Sets up a screen with a color slider and a deck layout. Execute selects the slider button whose
 * id equals _selectedColorSet, configures the first row's decks, spawns particles and shows the
 * first localized text. NextState removes the particles before the tutorial state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_06 : TutorialBasePopUp
{
	[SerializeField] List<TutorialLocaData> _tutorialLocaData;

	[SerializeField] GameObject _textBackground;
	[SerializeField] Text _textReference;
	[SerializeField] Text _tabToContinueReference;

	[SerializeField] int _selectedColorSet;

	/// <summary>
	/// Only index 0 is ever read here; nothing in this class advances it.
	/// </summary>
	int _contentIndex = 0;

	[SerializeField] ParticleSpawner _particleSpawner;

    #region layout Variables
    [SerializeField] List<HorizontalLayoutGroup> _rowHolder = new List<HorizontalLayoutGroup>();
    #endregion

    #region slider Variables
    [SerializeField] List<SliderElement> _colorButtons = new List<SliderElement>();
    #endregion

    public override void Execute()
    {
		SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);

        InitializeSlider();
        InitializeLayout();
        _particleSpawner.SpawnParticle();

		_textReference.text = Localization.Get(_tutorialLocaData[_contentIndex].key);
        _tabToContinueReference.gameObject.SetActive(_tutorialLocaData[_contentIndex].tabToContinueActive);
	}

    #region slider Functions
    void InitializeSlider()
    {
        for (int i = 0; i < _colorButtons.Count; i++)
        {
            _colorButtons[i].isSelected = (_colorButtons[i].id == _selectedColorSet);
        }
    }
    #endregion


    #region Layout Functions
    /// <summary>
    /// Marks the first deck of the first row selected and zeroes the progress of the next two, so
    /// that holder must have at least three decks.
    /// </summary>
    void InitializeLayout()
    {
        DeckHolder _holder = _rowHolder[0].GetComponent<DeckHolder>();
        _holder.decks[0].selected = true;
        _holder.decks[1].progress = 0;
        _holder.decks[2].progress = 0;
    }

    #endregion

    public override void NextState()
	{
        _particleSpawner.DeleteAllParticle();
        ChangeTutorialState();
	}
}
