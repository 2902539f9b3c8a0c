/*
 * Sets up a static deck screen. Execute turns the click overlay off, marks the color button that
 * matches the chosen set, and initializes the first row's decks. It then spawns particles and
 * shows the first localized text. NextState removes the particles before the tutorial state
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_14 : TutorialBasePopUp
{
    [SerializeField]
    private List<string> _locaKeys;

    [SerializeField]
    private GameObject _textBackground;

    [SerializeField]
    private Text _textReference;

    private int _contentIndex = 0;

    [SerializeField]
    private int _selectedColorSet;

    [SerializeField]
    private ParticleSpawner _particleSpawner;

    [SerializeField]
    private List<HorizontalLayoutGroup> _rowHolder = new List<HorizontalLayoutGroup>();

    [SerializeField]
    private List<SliderElement> _colorButtons = new List<SliderElement>();

    public override void Execute()
    {
        TutorialManager.Instance.ActivateClickOverlay(false);
        InitializeSlider();
        InitializeLayout();
        _particleSpawner.SpawnParticle();
        _textReference.text = Localization.Get(_locaKeys[_contentIndex]);
    }

    void InitializeSlider()
    {
        for (int i = 0; i < _colorButtons.Count; i++)
        {
            // Only buttons whose id equals _selectedColorSet end up selected; every other button
            // is cleared.
            _colorButtons[i].isSelected = _colorButtons[i].id == _selectedColorSet;
        }
    }

    void InitializeLayout()
    {
        // The first row must carry a DeckHolder with at least three decks. The first deck is
        // selected, and the second and third start at zero progress.
        DeckHolder holder = _rowHolder[0].GetComponent<DeckHolder>();
        holder.decks[0].selected = true;
        holder.decks[1].progress = 0;
        holder.decks[2].progress = 0;
    }

    public override void NextState()
    {
        // Particles spawned in Execute are removed before the step is left.
        _particleSpawner.DeleteAllParticle();
        ChangeTutorialState();
    }
}
