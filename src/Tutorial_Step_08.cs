/*
 * Plays a scripted tutorial popup in which the player fuses a champion once and sees the result,
 * with all numbers coming from serialized fields rather than live game state. Execute fills the
 * popup with the pre-fusion view: localized texts, an XP reward, currency amounts, cost and stats
 * through InitStatsView. UpdateCreature is the single fusion step: it advances the text index,
 * subtracts the cost, spawns a particle, rewrites every stat as its merged value and starts the
 * flying XP animation. NextState destroys that particle and hands control back through
 * ChangeTutorialState, so the expected order is Execute, UpdateCreature, then NextState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_08 : TutorialBasePopUp
{
#pragma warning disable 0649
    /// <summary>
    /// Read at index _contentIndex: entry 0 in Execute and entry 1 after UpdateCreature, so the
    /// list needs at least two entries.
    /// </summary>
    [Header("FUSE CHAMPION")]
    [Space(10.0f)]
    [SerializeField]
    private List<TutorialLocaData> _tutorialLocaData;

    [SerializeField]
    private GameObject _textBackground;

    [SerializeField]
    private Text _textReference;

    [SerializeField]
    private Text _tabToContinueReference;

    [SerializeField]
    private Text _headerNameText;

    [SerializeField]
    private String _headerNameLocaKey;

    [SerializeField]
    private Text _subHeaderNameText;

    [SerializeField]
    private String _subHeaderNameLocaKey;

    [SerializeField]
    private Button _fusionButton;

    [SerializeField]
    private GameObject _fusionArrow;

    [SerializeField]
    private Text _fusionCountText;

    [SerializeField]
    private Image _fusionBar;

    [SerializeField]
    private Text _levelText;

    [SerializeField]
    private Text _skillTextHolder;

    [SerializeField]
    private String _skillLocaBeforeFusion;

    [SerializeField]
    private String _skillLocaAfterFusion;

    /// <summary>
    /// Each stat has a base value and a gain; InitStatsView shows them apart and UpdateCreature
    /// shows their sum.
    /// </summary>
    [SerializeField]
    private StatsOfCreature _health;

    [SerializeField]
    private StatsOfCreature _healthModifier;

    [SerializeField]
    private StatsOfCreature _damageModifier;

    [SerializeField]
    private StatsOfCreature _xpMultiplicator;

    [SerializeField]
    private GameObject _fusionParticle;

    [SerializeField]
    private Image _resourceIcon;

    /// <summary>
    /// Starts at 0 and is raised once, in UpdateCreature, before the second tutorial text is read.
    /// </summary>
    private Int32 _contentIndex;
    /// <summary>
    /// Particle instance created in UpdateCreature and kept only so NextState can destroy it.
    /// </summary>
    private GameObject _localParticle;

    [SerializeField]
    private ParticleSpawner _particleSpawner;
    [SerializeField]
    private FlyingXp _flyingXp;
    [SerializeField]
    private Text _fusionXpValueText;
    [SerializeField]
    private TutorialCurrencyViewController _currencyViewController;
    /// <summary>
    /// Of these three amounts, only soft currency changes, when UpdateCreature subtracts
    /// _currentCosts from it.
    /// </summary>
    [SerializeField]
    private Int32 _amountResources = 0;
    [SerializeField]
    private Int32 _amountSoftCurrency = 0;
    [SerializeField]
    private Int32 _amountHardCurrency = 0;
    [SerializeField]
    private string _currentCountText;
    [SerializeField]
    private string _nextCountText;
    [SerializeField]
    private Text _costTextfield;
    [SerializeField]
    private int _currentCosts = 0;
    [SerializeField]
    private int _nextCosts = 0;
    [SerializeField]
    private TutorialArrow _arrowRef;
    [SerializeField]
    private ARROW_LOCATION _arrowLocation;
    [SerializeField]
    private Image _fusionButtonBackground;
    [SerializeField]
    private Sprite _fusionButtonDisabledBackground;
    [SerializeField]
    private GameObject _diffHealthBackground;

    [SerializeField]
    private GameObject _xpHolder;

#pragma warning restore 0649

    public override void Execute()
    {
        // The click overlay stays off from here until the end of UpdateCreature, which turns it
        // back on.
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        _textReference.text = Localization.Get(_tutorialLocaData[_contentIndex].key);
        _tabToContinueReference.gameObject.SetActive(_tutorialLocaData[_contentIndex].tabToContinueActive);

        _headerNameText.text = Localization.Get(_headerNameLocaKey);
        _subHeaderNameText.text = Localization.Get(_subHeaderNameLocaKey);

        // The XP multiplier is applied as its merged value (normal plus diff). For example, a
        // source value of 10, a tier multiplier of 1.5, normal 100 and diff 20 give 10 * 1.5 * 1.2
        // = 18. That is rounded up, then doubled, so 36 is shown. Rounding happens before
        // doubling, so 17.2 also becomes 18 and then 36.
        var xp = Mathf.CeilToInt(XpManager.GetXpFromSource(EXP_SOURCES.CRAFTING_FUSION_CHAMPION, true) * XpManager.GetMultiplierByTier(1) * ((_xpMultiplicator.normal + _xpMultiplicator.diff) / 100.0f)) * 2;
        _fusionXpValueText.text = xp.ToString();
    
        _arrowRef.SelectedLocation = _arrowLocation;
        _arrowRef.gameObject.SetActive(true);

        // Color slot 0 marks the bar before fusion, and UpdateCreature switches it to slot 1.
        _fusionBar.color = SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[0];

        _currencyViewController.SetCurrency(1, _amountResources);
        _currencyViewController.SetCurrency(2, _amountSoftCurrency);
        _currencyViewController.SetCurrency(3, _amountHardCurrency);

        _fusionCountText.text = _currentCountText;
        _costTextfield.text = _currentCosts.ToString();
        InitStatsView();
    }

    /// <summary>
    /// When a stat has a positive gain, its base goes to currentHolder and the gain goes to
    /// diffHolder, as in "(+20)". Otherwise only normalHolder is filled. Only health also toggles a
    /// background object.
    /// </summary>
    private void InitStatsView()
    {
        if (_health.diff > 0)
        {
            _diffHealthBackground.SetActive(true);
            _health.currentHolder.text = _health.normal.ToString();
            _health.diffHolder.text = "(+" + _health.diff.ToString() + ")";
        }
        else
        {
            _diffHealthBackground.SetActive(false);
            _health.normalHolder.text = _health.normal.ToString();
        }

        if (_healthModifier.diff > 0)
        {
            _healthModifier.currentHolder.text = "x " + _healthModifier.normal.ToString();
            _healthModifier.diffHolder.text = "(+" + _healthModifier.diff.ToString() + ")";
        }
        else
        {
            _healthModifier.normalHolder.text = "x " + _healthModifier.normal.ToString();
        }

        if (_damageModifier.diff > 0)
        {
            _damageModifier.currentHolder.text = "x " + _damageModifier.normal.ToString();
            _damageModifier.diffHolder.text = "(+" + _damageModifier.diff.ToString() + ")";
        }
        else
        {
            _damageModifier.normalHolder.text = "x " + _damageModifier.normal.ToString();
        }

        if (_xpMultiplicator.diff > 0)
        {
            // The XP multiplier is shown as a percentage, unlike the plain "x" factors for the two
            // modifiers.
            _xpMultiplicator.currentHolder.text = "x " + _xpMultiplicator.normal.ToString() + "%";
            _xpMultiplicator.diffHolder.text = "(+" + _xpMultiplicator.diff.ToString() + "%)";
        }
        else
        {
            _xpMultiplicator.normalHolder.text = "x " + _xpMultiplicator.normal.ToString() + "%";
        }

        _skillTextHolder.text = Localization.Get(_skillLocaBeforeFusion);
    }

    /// <summary>
    /// Performs the fusion and switches the popup to its post-fusion state. Disabling the fusion
    /// button and its arrow below leaves this as the only fusion the popup offers.
    /// </summary>
    public void UpdateCreature()
    {
        // The index is raised first so that the text lines below read the second tutorial entry.
        _contentIndex++;
        _arrowRef.gameObject.SetActive(false);

        AudioManager.PlayAudio(SFXFILES.CREATURELEVELUP, false);

        // Cost is subtracted from the local amount only, so 500 soft currency with a cost of 100
        // displays 400.
        _amountSoftCurrency -= _currentCosts;
        _currencyViewController.SetCurrency(2, _amountSoftCurrency);

        _costTextfield.text = _nextCosts.ToString();
        _fusionButtonBackground.sprite = _fusionButtonDisabledBackground;

        _localParticle = GameObject.Instantiate(_fusionParticle);
        // The particle is placed at the resource icon, shifted two units back along z.
        _localParticle.transform.position = new Vector3(_resourceIcon.transform.position.x, _resourceIcon.transform.position.y, _resourceIcon.transform.position.z - 2);
        _localParticle.transform.localScale = Vector3.one;
        _localParticle.GetComponent<ParticleSystem>().Play(true);

        _textReference.text = Localization.Get(_tutorialLocaData[_contentIndex].key);
        _tabToContinueReference.gameObject.SetActive(_tutorialLocaData[_contentIndex].tabToContinueActive);
        _skillTextHolder.text = Localization.Get(_skillLocaAfterFusion);

        _diffHealthBackground.SetActive(false);
        // Each stat collapses to its sum in normalHolder, and the split holders are cleared. A
        // health of 100 with a gain of 20 shows 120.
        _health.normalHolder.text = (_health.normal + _health.diff).ToString();
        _health.currentHolder.text = string.Empty;
        _health.diffHolder.text = string.Empty;

        _healthModifier.normalHolder.text = "x " + (_healthModifier.normal + _healthModifier.diff).ToString();
        _healthModifier.currentHolder.text = string.Empty;
        _healthModifier.diffHolder.text = string.Empty;

        _damageModifier.normalHolder.text = "x " + (_damageModifier.normal + _damageModifier.diff).ToString();
        _damageModifier.currentHolder.text = string.Empty;
        _damageModifier.diffHolder.text = string.Empty;

        _xpMultiplicator.normalHolder.text = "x " + (_xpMultiplicator.normal + _xpMultiplicator.diff).ToString() + "%";
        _xpMultiplicator.currentHolder.text = string.Empty;
        _xpMultiplicator.diffHolder.text = string.Empty;

        _xpHolder.SetActive(false);

        _fusionButton.interactable = false;
        _fusionArrow.SetActive(false);
        _fusionCountText.text = _nextCountText;

        // Level, bar color and half-filled bar are fixed values for the post-fusion view.
        _levelText.text = "2";
        _fusionBar.color = SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[1];
        _fusionBar.fillAmount = 0.5f;
        _flyingXp.gameObject.SetActive(true);
        // Uses the same formula as Execute, so the flying XP value matches the reward shown before
        // fusion. The result is cast to uint for FlyingXp.value.
        uint xp = (uint)(Mathf.CeilToInt(XpManager.GetXpFromSource(EXP_SOURCES.CRAFTING_FUSION_CHAMPION, true) * XpManager.GetMultiplierByTier(1) * ((_xpMultiplicator.normal + _xpMultiplicator.diff) / 100.0f)) * 2);
        _flyingXp.value = xp;
        _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(true);
    }

    /// <summary>
    /// Destroys the particle created by UpdateCreature and clears the reference before the tutorial
    /// moves to its next state.
    /// </summary>
    public override void NextState()
    {
        GameObject.Destroy(_localParticle);
        _localParticle = null;
        ChangeTutorialState();
    }

    /// <summary>
    /// Serializable so the values and text references can be set per stat in the inspector.
    /// </summary>
    [Serializable]
    public class StatsOfCreature
    {
        public Single normal;
        public Single diff;
        public Text normalHolder;
        public Text currentHolder;
        public Text diffHolder;
    }
}
