/*
 * Walks the player through crafting a creature twice, building toward a fusion. Execute shows the
 * first advisor hint, localized headers, the XP preview, the currency amounts, the first craft
 * info and the creature stats. CraftCreature hides the advisor, counts the craft, swaps the button
 * holders and starts Craft. Craft plays effects, subtracts the craft cost, shows the combined
 * stats and fills the fusion bar. It then advances both the craft info and the advisor content,
 * and after 1.5 seconds it shows the next hint. OnClickResource ends the step. _contentIndex,
 * _craftInfoIndex and _countCrafts are shared by these methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_16 : TutorialBasePopUp
{
    [Space(10)]
    [Header("CRAFTING MINION 1")]
    [SerializeField]
    private List<TutorialAdvisorData> _advisorData;

    [SerializeField]
    private GameObject _textBackground;

    [SerializeField]
    private Text _textReference;

    [SerializeField]
    private Text _tabToContinueReference;

    [SerializeField]
    private Text _headerNameText;

    [SerializeField]
    private string _headerNameLocaKey;

    [SerializeField]
    private Text _subHeaderNameText;

    [SerializeField]
    private string _subHeaderNameLocaKey;

    [SerializeField]
    private Text _fusionCountText;

    [SerializeField]
    private Image _fusionBar;

    [SerializeField]
    private Text _levelText;

    [SerializeField]
    private Text _skillTextHolder;

    [SerializeField]
    private string _skillLoca;

    [SerializeField]
    private string _skillLoca2;

    [SerializeField]
    private string _skillLoca3;

    [SerializeField]
    private StatsOfCreature _health;

    [SerializeField]
    private StatsOfCreature _xpMultiplicator;

    [SerializeField]
    private Text _descriptionText;

    [SerializeField]
    private string _descriptionLocaKey;

    [SerializeField]
    private GameObject _dublicatesBackground;

    [SerializeField]
    private Sprite _fusionNormalBackground;

    [SerializeField]
    private Color _fusionPossibleColor;

    [SerializeField]
    private GameObject _overlay;

    [SerializeField]
    private GameObject _circle;

    /// <summary>
    /// Index into _advisorData. Each Craft run advances it by one, so after the n-th craft the hint
    /// at index n is shown.
    /// </summary>
    private int _contentIndex = 0;

    [SerializeField]
    private Image _resourceIcon;

    [SerializeField]
    GameObject _craftingParticle;

    [SerializeField]
    GameObject _fusionParticle;

    GameObject _localParticle;

    [SerializeField]
    private FlyingXp _flyingXp;

    [SerializeField]
    private Image _resourceToBlack;

    [SerializeField]
    private TutorialArrow _summonArrowRef;

    [SerializeField]
    private TutorialArrow _fusionArrowRef;

    [SerializeField]
    private TutorialCurrencyViewController _currencyViewController;

    [SerializeField]
    private int _amountResources;

    [SerializeField]
    private int _amountSoftCurrency;

    [SerializeField]
    private int _amountHardCurrency;

    [SerializeField]
    private string _nextCountText;

    [SerializeField]
    private Text _costTextfield;

    [SerializeField]
    private Text _fuseTextField;

    [SerializeField]
    private uint _fuseCosts;

    [SerializeField]
    private int _nextCosts;

    [SerializeField]
    private List<CraftInfo> _craftInfos;
    /// <summary>
    /// Index into _craftInfos, starting at 0. Each Craft run advances it, so the list needs one
    /// more entry than the number of crafts.
    /// </summary>
    private int _craftInfoIndex;

    [SerializeField]
    private GameObject _diffHealthBackground;

    [SerializeField]
    private GameObject _discoverButtonHolder;

    [SerializeField]
    private GameObject _defaultButtonHolder;

    [SerializeField]
    private Text _fusionXpValueText;

    [SerializeField]
    private GameObject _xpHolder;

    [SerializeField]
    private RectTransform _closeButtonTransform;

    [SerializeField]
    private RectTransform _healthContainerTransform;

    [SerializeField]
    private RectTransform _xpMultiplierContainerTransform;

    public override void Execute()
    {
        TutorialManager.Instance.ActivateClickOverlay(false);
        // Only Execute checks the bound. ActivateAdvisor itself expects _contentIndex to be in
        // range.
        if (_contentIndex < _advisorData.Count)
        {
            ActivateAdvisor(_advisorData[_contentIndex].cutOutTargetActive);
        }
        _descriptionText.text = Localization.Get(_descriptionLocaKey);
        _headerNameText.text = Localization.Get(_headerNameLocaKey);
        _subHeaderNameText.text = Localization.Get(_subHeaderNameLocaKey);
        // The resource icon starts black and is set to white by Craft.
        _resourceIcon.material.SetColor("_Color", Color.black);

        // The XP preview is the base crafting XP times the tier 1 multiplier, scaled by the
        // combined XP percentage and rounded up. For example, a product of 40 with normal 100 and
        // diff 25 gives 40 × 1.25 = 50.
        int calcedXpvalue = Mathf.CeilToInt(((float)(XpManager.GetXpFromSource(EXP_SOURCES.CRAFTING_FIRST_MINION, true) * XpManager.GetMultiplierByTier(1)) * ((_xpMultiplicator.normal + _xpMultiplicator.diff) / 100f)));
        _fusionXpValueText.text = calcedXpvalue.ToString();

        _currencyViewController.SetCurrency(1, _amountResources);
        _currencyViewController.SetCurrency(2, _amountSoftCurrency);
        _currencyViewController.SetCurrency(3, _amountHardCurrency);
        // The counter and cost show the craft info at the current index, which is 0 on start.
        _fusionCountText.text = _craftInfos[_craftInfoIndex].CountText;
        _costTextfield.text = _craftInfos[_craftInfoIndex].Costs.ToString();
        _fuseTextField.text = _fuseCosts.ToString();
        InitStatsView();
    }

    /// <summary>
    /// Writes the pre-craft stats: health shows only the base value, and the health diff background
    /// is shown only when a health bonus exists. The XP multiplier shows "x 100%", plus "(+25%)"
    /// when diff is 25.
    /// </summary>
    private void InitStatsView()
    {
        if (_health.diff > 0)
        {
            _diffHealthBackground.SetActive(true);
            _health.normalHolder.text = _health.normal.ToString();
            _health.diffHolder.text = string.Empty;
        }
        else
        {
            _diffHealthBackground.SetActive(false);
            _health.normalHolder.text = _health.normal.ToString();
        }
        if (_xpMultiplicator.diff > 0)
        {
            _xpMultiplicator.normalHolder.text = "x " + _xpMultiplicator.normal.ToString() + "%";
            _xpMultiplicator.diffHolder.text = "(+" + _xpMultiplicator.diff.ToString() + "%)";
        }
        else
        {
            _xpMultiplicator.normalHolder.text = "x " + _xpMultiplicator.normal.ToString() + "%";
        }
        _skillTextHolder.text = Localization.Get(_skillLoca);
        // The texts just changed, so these layouts are rebuilt immediately rather than waiting for
        // Unity's deferred layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_healthContainerTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_xpMultiplierContainerTransform);
    }

    public void OnClickResource()
    {
        NextState();
    }

    public void CraftCreature()
    {
        DisableAdvisor();
        // The craft is counted before Craft runs. Craft's fusion bar and ActivateAdvisor's arrow
        // choice read the updated count.
        _countCrafts += 1;
        _discoverButtonHolder.SetActive(false);
        _defaultButtonHolder.SetActive(true);

        _summonArrowRef.gameObject.SetActive(false);

        StartCoroutine(Craft());
    }

    /// <summary>
    /// Number of CraftCreature calls. It decides the fusion bar fill and whether ActivateAdvisor
    /// points the summon arrow or the fusion arrow.
    /// </summary>
    private uint _countCrafts = 0;

    [SerializeField]
    private uint _xpValueForFusion;

    [SerializeField]
    private int _healthDiff;

    IEnumerator Craft()
    {
        AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS, false);
        float waitTime = 0;
        _flyingXp.gameObject.SetActive(true);
        // Uses the same formula as the preview in Execute, so the flying XP value matches the
        // number shown before crafting.
        int calcedXp = Mathf.CeilToInt(((float)(XpManager.GetXpFromSource(EXP_SOURCES.CRAFTING_FIRST_MINION, true) * XpManager.GetMultiplierByTier(1)) * ((_xpMultiplicator.normal + _xpMultiplicator.diff) / 100f)));
        _flyingXp.value = (uint)calcedXp;
        _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");
        _xpHolder.SetActive(false);
        GetComponent<Animation>().PlayQueued("TutorialCraftCreatureSummonFirstTime");
        yield return new WaitForSeconds(waitTime);
        // The cost of the craft just made is subtracted before the index advances. For example,
        // 100 resources and a cost of 30 leave 70 in currency id 1.
        _amountResources -= _craftInfos[_craftInfoIndex].Costs;
        _currencyViewController.SetCurrency(1, _amountResources);
        _resourceIcon.material.SetColor("_Color", Color.white);
        // After the craft, health shows the sum of base and bonus, so 200 and 50 show "250", and
        // the separate current and diff labels are cleared.
        _health.normalHolder.text = (_health.normal + _health.diff).ToString();
        _health.currentHolder.text = string.Empty;
        _health.diffHolder.text = string.Empty;
        _xpMultiplicator.normalHolder.text = " " + (_xpMultiplicator.normal + _xpMultiplicator.diff).ToString() + "%";
        _xpMultiplicator.currentHolder.text = string.Empty;
        _xpMultiplicator.diffHolder.text = string.Empty;

        LayoutRebuilder.ForceRebuildLayoutImmediate(_xpMultiplierContainerTransform);
        // The first craft half fills the fusion bar. The second fills it and switches to the
        // fusion-possible color. Any later craft leaves the bar unchanged.
        if (_countCrafts == 1)
        {
            _fusionBar.fillAmount = 0.5f;
        }
        else if (_countCrafts == 2)
        {
            _fusionBar.color = _fusionPossibleColor;
            _fusionBar.fillAmount = 1;
        }
        // Moves on to the next craft's count text and cost, so _craftInfos must have an entry at
        // the new index.
        ++_craftInfoIndex;
        _fusionCountText.text = _craftInfos[_craftInfoIndex].CountText;
        _costTextfield.text = _craftInfos[_craftInfoIndex].Costs.ToString();
        _levelText.text = "1";

        // The advisor index advances here, but the next hint only appears after the 1.5 second
        // wait below.
        ++_contentIndex;
        yield return new WaitForSeconds(1.5f);
        _xpHolder.SetActive(false);
        _diffHealthBackground.SetActive(true);
        _health.diffHolder.text = string.Empty;
        string xpText = _xpMultiplicator.normalHolder.text;
        _xpMultiplicator.normalHolder.text = (_xpMultiplicator.normal + _xpMultiplicator.diff).ToString() + "%";
        LayoutRebuilder.ForceRebuildLayoutImmediate(_xpMultiplierContainerTransform);
        _xpMultiplicator.diffHolder.text = string.Empty;

        // From now on the XP label shows the serialized fusion XP value instead of the calculated
        // crafting XP.
        _fusionXpValueText.text = _xpValueForFusion.ToString();

        ActivateAdvisor();
    }

    private IEnumerator WaitAndContinueWithAdvisor()
    {
        yield return new WaitForSeconds(2);
        ++_contentIndex;
        ActivateAdvisor();
    }

    private void DisableAdvisor()
    {
        _overlay.SetActive(false);
        _textBackground.gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects _contentIndex to be a valid index into _advisorData. The click overlay follows the
    /// argument, which defaults to on.
    /// </summary>
    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        TutorialManager.Instance.ActivateClickOverlay(activateClickOverlay);
        _textBackground.gameObject.transform.localPosition = _advisorData[_contentIndex].position;
        _textReference.text = Localization.Get(_advisorData[_contentIndex].locaKey);
        _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].tabToContinueActive);

        if (_advisorData[_contentIndex].showArrow)
        {
            // Up to one craft the summon arrow is pointed. From the second craft on, the summon
            // arrow is hidden and the fusion arrow is used instead.
            if (_countCrafts <= 1)
            {
                _summonArrowRef.SelectedLocation = _advisorData[_contentIndex].arrowLocation;
                _summonArrowRef.gameObject.SetActive(true);
            }
            else
            {
                _summonArrowRef.gameObject.SetActive(false);
                _fusionArrowRef.SelectedLocation = _advisorData[_contentIndex].arrowLocation;
                _fusionArrowRef.gameObject.SetActive(true);
            }
        }

        _textBackground.gameObject.SetActive(true);
    }

    public override void NextState()
    {
        ChangeTutorialState();
    }

    /// <summary>
    /// Pairs a stat's base value and bonus with the Text fields that show them. After a craft, the
    /// two values are displayed as their sum.
    /// </summary>
    [System.Serializable]
    public class StatsOfCreature
    {
        public float normal;
        public float diff;
        public Text normalHolder;
        public Text currentHolder;
        public Text diffHolder;
    }

    /// <summary>
    /// Per-craft display data. CountText goes to the fusion counter, and Costs is shown and then
    /// subtracted from resources when that craft happens.
    /// </summary>
    [System.Serializable]
    public class CraftInfo
    {
        public string CountText;
        public int Costs;
    }
}
