/*
 * Guides a first creature craft. Execute shows the first advisor bubble without the click overlay,
 * fills the localized header, subheader and description, darkens the resource icon and shows base
 * stats. CraftCreature hides the advisor and starts the Craft coroutine, which animates the craft,
 * awards flying XP, reveals the icon and the boosted stats, then advances _contentIndex and shows
 * the next advisor with the click overlay. NextState removes the crafting particle and raises the
 * target state; _contentIndex and _localParticle are the state these steps share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_20  : TutorialBasePopUp {

    /// <summary>
    /// One stat row: normal is the value before crafting, and diff is added to it once the craft
    /// finishes; the two Text fields display them.
    /// </summary>
    [System.Serializable]
    public class StatsOfCreature
    {
        public float normal;                 //normal value
        public float diff;                   

        public Text normalHolder;
        public Text diffHolder;
    }

    [Space(10)]
    [Header("CRAFTING MINION 2")]
    [SerializeField]
    private List<TutorialAdvisorData>       _advisorData                        = null;
    [SerializeField]
    private GameObject                      _textBackground                     = null;
    [SerializeField]
    private Text                            _textReference                      = null;
    [SerializeField]
    private Text                            _tabToContinueReference             = null;

    [SerializeField]
    private Text                            _headerNameText                     = null;
    [SerializeField]
    private string                          _headerNameLocaKey                  = null;
    [SerializeField]
    private Text                            _subHeaderNameText                  = null;
    [SerializeField]
    private string                          _subHeaderNameLocaKey               = null;
    [SerializeField]
    private Text                            _fusionCountText                    = null;
    [SerializeField]
    private Image                           _fusionBar                          = null;
    [SerializeField]
    private Text                            _levelText                          = null;

    [SerializeField]
    private Text                            _skillTextHolder                    = null;
    [SerializeField]
    private string                          _skillLoca                          = null;
    [SerializeField]
    private StatsOfCreature                 _health                             = null;
    [SerializeField]
    private StatsOfCreature                 _xpMultiplicator                    = null;

    [SerializeField]
    private GameObject                      _descriptionContainer               = null;
    [SerializeField]
    private Text                            _descriptionText                    = null;
    [SerializeField]
    private string                          _descriptionLocaKey                 = null;


    [SerializeField]
    private GameObject                      _dublicatesBackground               = null;
    [SerializeField]
    private Sprite                          _fusionNormalBackground             = null;
    [SerializeField]
    private GameObject                      _overlay                            = null;
    [SerializeField]
    private GameObject                      _circle                             = null;

    [SerializeField]
    private Image                           _resourceIcon                       = null;
    [SerializeField]
    private GameObject                      _craftingParticle                   = null;
    [SerializeField]
    private ParticleSpawner                 _particleSpawner                    = null;

    /// <summary>
    /// Index into _advisorData; ActivateAdvisor reads it, so it must be below _advisorData.Count
    /// whenever that runs.
    /// </summary>
    private int                             _contentIndex                       = 0;
    /// <summary>
    /// Particle instance created in Craft and destroyed in NextState.
    /// </summary>
    private GameObject                      _localParticle                      = null;
    [SerializeField]
    private FlyingXp                        _flyingXp                           = null;
    [SerializeField]
    private TutorialArrow                   _arrowRef                           = null;
    [SerializeField]
    private List<CraftingIngredient>        _ingredients                        = null;
    [SerializeField]
    private Sprite                          _uncheck                            = null;

    #region TUTORIAL BASE POPUP IMPLEMENTATION

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        // Guards the first lookup; Craft later advances the index and calls ActivateAdvisor
        // without this check, so the list needs at least two entries by then.
        if (_contentIndex < _advisorData.Count)
        {
            ActivateAdvisor(false);
        }

        _descriptionText.text               = Localization.Get(_descriptionLocaKey);
        _headerNameText.text                = Localization.Get(_headerNameLocaKey);
        _subHeaderNameText.text             = Localization.Get(_subHeaderNameLocaKey); 
        // The black tint hides the resource icon until Craft sets it to white.
        _resourceIcon.material.SetColor("_Color", Color.black);
        InitStatsView();
    }

    private void InitStatsView()
    {
        _health.normalHolder.text           = _health.normal.ToString();
        _health.diffHolder.text             = string.Empty;
        // E.g. normal 100 and diff 20 show "x 100%" and "(+20%)"; a diff of zero or less leaves
        // the second Text empty, and health shows only its base value.
        _xpMultiplicator.normalHolder.text  = "x " + _xpMultiplicator.normal.ToString() + "%";
        _xpMultiplicator.diffHolder.text    = (_xpMultiplicator.diff > 0f) ? "(+" + _xpMultiplicator.diff.ToString() + "%)" : string.Empty;

        _skillTextHolder.text               = Localization.Get(_skillLoca);

        _particleSpawner.SpawnParticle();
    }
 
    private void ImageSwap()
    {
        // Every ingredient's check mark returns to the unchecked sprite once crafting starts.
        for (int i = 0; i < _ingredients.Count; i++)
        {
            CraftingIngredient ingredient = _ingredients[i];
            ingredient.check.sprite = _uncheck;
        }
    }

    public void CraftCreature()
    {
        // Hides the bubble and the dim overlay, and clears the spawned particles before the
        // crafting animation.
        DisableAdvisor();
        _particleSpawner.DeleteAllParticle();
        StartCoroutine(Craft());
    }

    IEnumerator Craft()
    {
        AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS, false);
        float waitTime = 0f;
        _flyingXp.gameObject.SetActive(true);

        // XP is the source XP times the tier-1 multiplier times the boosted percentage, rounded
        // up; e.g. 100 source XP, tier multiplier 1, normal 100 and diff 20 give ceil(100 × 1 ×
        // 1.2) = 120.
        int calcedXp = Mathf.CeilToInt(XpManager.GetXpFromSource(EXP_SOURCES.CRAFTING_FIRST_MINION) * XpManager.GetMultiplierByTier(1) * ((_xpMultiplicator.normal + _xpMultiplicator.diff) / 100f));
        _flyingXp.value = (uint)calcedXp;
        _flyingXp.gameObject.GetComponent<Animator>().SetTrigger("start");

        GetComponent<Animation>().PlayQueued("TutorialCraftingCreatureCrafting");
        // waitTime is 0 here, so there is no timed delay before the description animation.
        yield return new WaitForSeconds(waitTime);
        _descriptionContainer.GetComponent<Animation>().Play();

        // Placed at the resource icon's position and kept in _localParticle so NextState can
        // destroy it.
        _localParticle                      = GameObject.Instantiate(_craftingParticle);
        _localParticle.transform.position   = _resourceIcon.transform.position;
        _localParticle.transform.localScale = Vector3.one;
        _localParticle.GetComponent<ParticleSystem>().Play(true);

        yield return new WaitForSeconds(0.3f);
        // After 0.3 s the icon is revealed and the stats switch to normal + diff, e.g. health 50
        // with diff 10 shows "60".
        _resourceIcon.material.SetColor("_Color", Color.white);
        _health.normalHolder.text           = (_health.normal + _health.diff).ToString();
        _health.diffHolder.text             = string.Empty;
        _xpMultiplicator.normalHolder.text  = "x " + (_xpMultiplicator.normal + _xpMultiplicator.diff).ToString() + "%";
        _xpMultiplicator.diffHolder.text    = string.Empty; ;
        _dublicatesBackground.GetComponent<Image>().sprite  = _fusionNormalBackground;
        // The fusion text and bar agree: one of two gives a fill of 0.5.
        _fusionCountText.text               = "1 / 2";
        _levelText.text                     = "1";
        _fusionBar.fillAmount               = 0.5f;

        yield return new WaitForSeconds(2.5f);


        // After the 2.5 s pause the next advisor entry is shown, this time with the click overlay
        // on.
        _contentIndex++;
        ActivateAdvisor(true);

    }

    private void DisableAdvisor()
    {
        ImageSwap();

        _overlay.SetActive(false);
        _textBackground.gameObject.SetActive(false);
    }


    /// <summary>
    /// Shows advisor entry _contentIndex by positioning and filling the text bubble and toggling
    /// the tap-to-continue label. When the entry has a cut-out target, it optionally aims the
    /// arrow, then anchors, sizes and places the circle over the target and enables the overlay.
    /// The bubble is shown last.
    /// </summary>
    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(activateClickOverlay);

        _textBackground.gameObject.transform.localPosition          = _advisorData[_contentIndex].position;
        _textReference.text                                         = Localization.Get(_advisorData[_contentIndex].locaKey);
        _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].tabToContinueActive);

        if (_advisorData[_contentIndex].cutOutTargetActive)
        {
            if (_advisorData[_contentIndex].showArrow)
            {
                _arrowRef.SelectedLocation                              = _advisorData[_contentIndex].arrowLocation;
                _arrowRef.gameObject.SetActive(true);
            }
           
            _circle.transform.GetComponent<RectTransform>().anchorMin       = _advisorData[_contentIndex].min;
            _circle.transform.GetComponent<RectTransform>().anchorMax       = _advisorData[_contentIndex].max;
            _circle.transform.GetComponent<RectTransform>().sizeDelta       = _advisorData[_contentIndex].circleDimensions;
            _circle.transform.GetComponent<RectTransform>().anchoredPosition = _advisorData[_contentIndex].circlePosition;
            _overlay.SetActive(true);
        }

        _textBackground.gameObject.SetActive(true);
    }

    public override void NextState()
    {
        // Removes the crafting particle before the state change is raised.
        Destroy(_localParticle);
        _localParticle = null;
        ChangeTutorialState();
    }

    #endregion

}
