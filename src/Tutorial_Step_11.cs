/*
 * Runs a tutorial step that shows a locked radar view, preset XP and currency values, and advisor
 * hints grouped by content index. Execute builds the radar view, fills the static values and shows
 * the first hint of group 0. IncreaseIndex then steps through the hints of the current group.
 * Clicking the minigame plays a camera zoom and a transition effect; when the effect raises its
 * EnableNextScreen event, the minigame panel opens, the next hint group starts and reward tiles
 * are built. NextState destroys the radar view before the tutorial state changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_11 : TutorialBasePopUp
{
    [Space(10)]
    [Header("RADAR PAGE")]
    [SerializeField]
    private List<TutorialLocaData> _tutorialLocaData;

    [SerializeField]
    private List<TutorialAdvisorDataList> _advisorData;

    [SerializeField]
    protected GameObject _textBackground;

    [SerializeField]
    private Text _textReference;

    [SerializeField]
    protected Text _tabToContinueReference;

    [SerializeField]
    private TutorialArrow _arrowRef;

    [SerializeField]
    private ARROW_LOCATION _arrowLocation;

    [SerializeField]
    private Image _progressBar;

    [SerializeField]
    private Text _xpText;

    [SerializeField]
    private int _currentXP;

    [SerializeField]
    private int _maxXP;

    [SerializeField]
    private GameObject _minigame;

    [SerializeField]
    private GameObject _arrow;

    [SerializeField]
    private GameObject _minigameRewardItem;

    [SerializeField]
    private VerticalLayoutGroup _itemList;

    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    protected GameObject _overlay;

    [SerializeField]
    private GameObject _circle;

    [SerializeField]
    private GameObject _circle2;

    /// <summary>
    /// Index of the hint group in _advisorData. It starts at 0, and only the minigame transition's
    /// event listener advances it.
    /// </summary>
    private int _contentIndex = 0;

    /// <summary>
    /// Index of the hint within the current group. IncreaseIndex advances it, and the minigame
    /// transition resets it to 0 when the group changes.
    /// </summary>
    private int _subContentIndex = 0;

    [SerializeField]
    private float _lon = 13.29703f;

    [SerializeField]
    private float _lat = 52.50455f;

    [SerializeField]
    private GameObject _radarViewPrefab;

    [SerializeField]
    private TextAsset _radarModel;

    [SerializeField]
    private float _cameraRotation;

    [SerializeField]
    private GameObject _minigameTransition;

    /// <summary>
    /// Radar view instance that Execute creates and NextState destroys.
    /// </summary>
    private RadarView _radarView;

    [SerializeField]
    private TutorialCurrencyViewController _currencyViewController;

    [SerializeField]
    private int _amountSoftCurrency;

    [SerializeField]
    private int _amountHardCurrency;

    [SerializeField]
    private List<MinigameRewardData> _minigameRewardData = new List<MinigameRewardData>();
    private List<MinigameRewardItem> _resourcePreviewTiles = new List<MinigameRewardItem>();

    [SerializeField]
    private Button _minigameOpenButton;

    /// <summary>
    /// Set on the first minigame click so that later clicks cannot start a second transition
    /// coroutine.
    /// </summary>
    private bool _minigameActive = false;

    public override void Execute()
    {
        // The radar view is spawned from a prefab, placed at the serialized longitude and
        // latitude, and has its input locked for this step.
        _radarView = Instantiate(_radarViewPrefab).GetComponent<RadarView>();
        _radarView.LoadPosition(_lon, _lat);
        _radarView.LockInput();
        RadarCamera cam = _radarView.RadarCamera.GetComponent<RadarCamera>();
        cam.Angle = _cameraRotation;
        // The radar data is read from the JSON text asset and wrapped in a RadarControl, which is
        // assigned to the view.
        RadarModel model = JsonUtility.FromJson<RadarModel>(_radarModel.text);
        _radarView.Control = new RadarControl(model);

        // The casts to float avoid integer division. For example, 30 of 120 XP gives a fill of
        // 0.25 and the label "30 / 120".
        _progressBar.fillAmount = (float)_currentXP / (float)_maxXP;
        _xpText.text = _currentXP + " / " + _maxXP;

        // The currency view receives the soft amount under id 2 and the hard amount under id 3.
        _currencyViewController.SetCurrency(2, _amountSoftCurrency);
        _currencyViewController.SetCurrency(3, _amountHardCurrency);

        // The overlay flag passed here only lasts when group 0 has no hints. Otherwise
        // UpdateAdvisor replaces it with the first hint's tabToContinueActive.
        ActivateAdvisor(_advisorData[_contentIndex].advisorData.Count > 1);
    }

    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        TutorialManager.Instance.ActivateClickOverlay(activateClickOverlay);
        // _contentIndex must be a valid group index. An empty group leaves the hint text
        // unchanged, and the overlay stays as the argument set it.
        int subContentCount = _advisorData[_contentIndex].advisorData.Count;
        if (subContentCount > 0)
        {
            UpdateAdvisor();
        }
    }

    private void UpdateAdvisor()
    {
        int subContentCount = _advisorData[_contentIndex].advisorData.Count;
        // Past the last hint of the group, the click overlay is turned off and nothing else
        // changes. Extra IncreaseIndex calls only repeat that.
        if (_subContentIndex < subContentCount)
        {
            // The second hint of group 1, which is the first group after the minigame opens, makes
            // the minigame open button clickable and hides the second circle.
            if (_contentIndex == 1 && _subContentIndex == 1)
            {
                _minigameOpenButton.gameObject.GetComponent<Image>().raycastTarget = true;
                _minigameOpenButton.interactable = true;
                _circle2.SetActive(false);
            }
            TutorialManager.Instance.ActivateClickOverlay(_advisorData[_contentIndex].advisorData[_subContentIndex].tabToContinueActive);

            _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].advisorData[_subContentIndex].tabToContinueActive);
            _textBackground.gameObject.transform.localPosition = _advisorData[_contentIndex].advisorData[_subContentIndex].position;
            _textReference.text = Localization.Get(_advisorData[_contentIndex].advisorData[_subContentIndex].locaKey);
            // A cut-out hint places a highlight. It uses the shared circle when the hint has no
            // circleTransform of its own, and the hint's own RectTransform otherwise. The overlay
            // is shown in both cases.
            if (_advisorData[_contentIndex].advisorData[_subContentIndex].cutOutTargetActive)
            {
                if (_advisorData[_contentIndex].advisorData[_subContentIndex].showArrow)
                {
                    // The shared arrow is used only when the hint brings no arrow of its own.
                    // Turning it off and on around the location change makes any OnEnable logic on
                    // it run again with the new location.
                    if (_advisorData[_contentIndex].advisorData[_subContentIndex].arrowRef == null)
                    {
                        _arrowRef.gameObject.SetActive(false);
                        _arrowRef.SelectedLocation = _advisorData[_contentIndex].advisorData[_subContentIndex].arrowLocation;
                        _arrowRef.gameObject.SetActive(true);
                    }
                }
                if (_advisorData[_contentIndex].advisorData[_subContentIndex].circleTransform == null)
                {
                    ((RectTransform)_circle.transform).sizeDelta = _advisorData[_contentIndex].advisorData[_subContentIndex].circleDimensions;
                    ((RectTransform)_circle.transform).anchoredPosition = _advisorData[_contentIndex].advisorData[_subContentIndex].circlePosition;

                    // The shared arrow's parent gets the same size and position as the circle, so
                    // the arrow lines up with the highlight.
                    RectTransform rT = _arrowRef.transform.parent.gameObject.transform as RectTransform;
                    rT.sizeDelta = _advisorData[_contentIndex].advisorData[_subContentIndex].circleDimensions;
                    rT.anchoredPosition = _advisorData[_contentIndex].advisorData[_subContentIndex].circlePosition;
                }
                else
                {
                    _circle.SetActive(false);
                    RectTransform rect = _advisorData[_contentIndex].advisorData[_subContentIndex].circleTransform;
                    rect.gameObject.SetActive(true);
                    // A hint-specific arrow replaces the shared one. The shared arrow is hidden
                    // first, and the hint's arrow is re-enabled after its location is set.
                    if (_advisorData[_contentIndex].advisorData[_subContentIndex].arrowRef != null)
                    {
                        _arrowRef.gameObject.SetActive(false);
                        _advisorData[_contentIndex].advisorData[_subContentIndex].arrowRef.gameObject.SetActive(false);
                        _advisorData[_contentIndex].advisorData[_subContentIndex].arrowRef.SelectedLocation = _advisorData[_contentIndex].advisorData[_subContentIndex].arrowLocation;
                        _advisorData[_contentIndex].advisorData[_subContentIndex].arrowRef.gameObject.SetActive(true);
                    }
                }
                _overlay.SetActive(true);
            }
            _textBackground.gameObject.SetActive(true);
        }
        else
        {
            TutorialManager.Instance.ActivateClickOverlay(false);
        }
    }

    public void OnClickMinigame()
    {
        if (!_minigameActive)
        {
            _minigameActive = true;
            StartCoroutine(MinigameTransition());
        }
    }

    IEnumerator MinigameTransition()
    {
        // The coroutine waits one frame, then waits for the camera zoom, before it hides the
        // player and spawns the transition effect.
        yield return null;
        yield return _radarView.StartCameraZoom(1f, 0.2f);
        _radarView.Player.Hide();
        GameObject effect = Instantiate(_minigameTransition);
        // The effect is turned about the Y axis by the camera's yaw, so it matches the view
        // direction.
        effect.transform.Rotate(0, _radarView.RadarCamera.transform.localEulerAngles.y, 0);
        UnityEngine.Events.UnityEvent animationEvt = effect.GetComponentInChildren<AnimatorEvents>().GetEvent("EnableNextScreen");
        // The listener runs when the effect's animation raises EnableNextScreen. The index changes
        // come before UpdateAdvisor, so the first hint of the next group is shown.
        animationEvt.AddListener(() =>
        {
            _minigame.SetActive(true);
            _contentIndex++;
            _subContentIndex = 0;
            UpdateAdvisor();
            CreateResultResources();
        });
    }

    private void CreateResultResources()
    {
        foreach (var item in _minigameRewardData)
        {
            GameObject obj = Instantiate(_minigameRewardItem);
            // SetParent keeps the world transform by default, so scale and local position are
            // reset to put each tile at unit scale inside the layout group.
            obj.transform.SetParent(_itemList.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            _resourcePreviewTiles.Add(obj.GetComponent<MinigameRewardItem>());
            obj.GetComponent<MinigameRewardItem>().Init(item);
        }
        // The scroll arrow appears only with more than four rewards. Five tiles show it; four do
        // not.
        _arrow.SetActive(_minigameRewardData.Count > 4);
        // A normalized position of 1 scrolls to the top, and the content's vertical anchored
        // position is also set to 0.
        _scrollRect.verticalNormalizedPosition = 1f;
        _scrollRect.content.anchoredPosition = new Vector2(_scrollRect.content.anchoredPosition.x, 0f);
    }

    public override void NextState()
    {
        // The radar view was instantiated without a parent, so it is not part of this popup and
        // must be destroyed here before the state changes.
        Destroy(_radarView.gameObject);
        ChangeTutorialState();
    }

    public void IncreaseIndex()
    {
        // Each call shows the next hint of the current group. Once past the end, UpdateAdvisor
        // only turns the click overlay off.
        _subContentIndex++;
        UpdateAdvisor();
    }
}
