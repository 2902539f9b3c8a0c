/*
 * Switches between four tab views (left, middle, right, settings) by sliding the current view out
 * while the chosen one slides in. The tab buttons' selected backgrounds shrink and grow to match.
 * Start selects the middle tab. Each click plays a sound and sets _processingViewSwitch, which
 * blocks further clicks. The incoming view's animation receives setCurrentView and that view, and
 * setCurrentView clears the flag. The outgoing view stays active while it slides and is switched
 * off in setCurrentView.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportAreaCategoryController : MonoBehaviour
{
    [SerializeField] 
    private float _animationSpeed = 1f;

    [SerializeField] 
    private GameObject _leftView;

    [SerializeField] 
    private GameObject _middleView;

    [SerializeField] 
    private GameObject _rightView;

    [SerializeField] 
    private GameObject _settingsView;

    [SerializeField] 
    private AreaButtonSelectedHandler _leftButtonSelectedBackground;

    [SerializeField] 
    private AreaButtonSelectedHandler _middleButtonSelectedBackground;

    [SerializeField] 
    private AreaButtonSelectedHandler _rightButtonSelectedBackground;

    [SerializeField] 
    private AreaButtonSelectedHandler _settingsButtonSelectedBackground;

    /// <summary>
    /// The view currently shown. Clicks compare against it to ignore a tap on the tab that is
    /// already open.
    /// </summary>
    private GameObject _selectedView = null;

    private AreaButtonSelectedHandler _currentAreaButtonSelectedBackground = null;

    /// <summary>
    /// Set at the start of a switch and cleared only in setCurrentView.
    /// </summary>
    private bool _processingViewSwitch = false;

    private void Start()
    {
        _currentAreaButtonSelectedBackground = _middleButtonSelectedBackground;
        _currentAreaButtonSelectedBackground.isActivated = true;
        // The select animations, as in switchCurrentSelectedAreaButton.
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground(_animationSpeed, AreaButtonSelectedHandler.ANIMATION_GROW));
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow(_animationSpeed, AreaButtonSelectedHandler.ANIMATION_FROM_TOP));
        // Called directly here with no animation. _selectedView is still null, so nothing is
        // deactivated first.
        setCurrentView(_middleView);
    }

    public void onClickLeft()
    {
        if (_selectedView != _leftView && !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            _processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_leftButtonSelectedBackground);
            _leftView.SetActive(true);
            // The slide distance is half the screen width (integer division) plus the view's
            // width. Example: a 1920-pixel screen and an 800-wide view give 960 + 800 = 1760. Here
            // the current view leaves to the right while the left view comes in from the left.
            StartCoroutine(
                _selectedView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero,
                    new Vector3(Screen.width / 2 + ((RectTransform) _leftView.transform).rect.width, 0, 0), null, null));
            StartCoroutine(
                _leftView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                    new Vector3(-(Screen.width / 2 + ((RectTransform) _leftView.transform).rect.width), 0, 0),
                    Vector3.zero, setCurrentView, _leftView));
        }
    }

    public void onClickMiddle()
    {
        if (_selectedView != _middleView && !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            _processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_middleButtonSelectedBackground);
            _middleView.SetActive(true);

            // Coming from the left view, the left view leaves to the left and the middle view
            // enters from the right. From any other view, the current view leaves to the right and
            // the middle view enters from the left.
            if (_selectedView == _leftView)
            {
                StartCoroutine(_leftView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                    Vector3.zero,
                    new Vector3(-(Screen.width / 2 + ((RectTransform) _middleView.transform).rect.width), 0, 0), null,
                    null));
                StartCoroutine(
                    _middleView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                        new Vector3(Screen.width / 2 + ((RectTransform) _middleView.transform).rect.width, 0, 0),
                        Vector3.zero, setCurrentView, _middleView));
            }
            else
            {
                StartCoroutine(_selectedView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                    Vector3.zero,
                    new Vector3(Screen.width / 2 + ((RectTransform) _middleView.transform).rect.width, 0, 0), null,
                    null));
                StartCoroutine(
                    _middleView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                        new Vector3(-(Screen.width / 2 + ((RectTransform) _middleView.transform).rect.width), 0, 0),
                        Vector3.zero, setCurrentView, _middleView));
            }
        }
    }

    public void onClickRight()
    {
        if (_selectedView != _rightView && !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            _processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_rightButtonSelectedBackground);
            _rightView.SetActive(true);
            // The current view leaves to the left and the right view enters from the right. The
            // distance here uses the middle view's width in both animations.
            StartCoroutine(_selectedView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                Vector3.zero,
                new Vector3(-(Screen.width / 2 + ((RectTransform) _middleView.transform).rect.width), 0, 0), null,
                null));
            StartCoroutine(
                _rightView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                    new Vector3(Screen.width / 2 + ((RectTransform) _middleView.transform).rect.width, 0, 0),
                    Vector3.zero, setCurrentView, _rightView));
        }
    }

    public void onClickSettings()
    {
        if (_selectedView != _settingsView && !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            _processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_settingsButtonSelectedBackground);
            _settingsView.SetActive(true);

            // Coming from the right view, the right view leaves to the right and settings enters
            // from the left. From any other view, the current view leaves to the left and settings
            // enters from the right.
            if (_selectedView == _rightView)
            {
                StartCoroutine(_rightView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                    Vector3.zero,
                    new Vector3(Screen.width / 2 + ((RectTransform) _settingsView.transform).rect.width, 0, 0), null,
                    null));
                StartCoroutine(
                    _settingsView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                        new Vector3(-(Screen.width / 2 + ((RectTransform) _settingsView.transform).rect.width), 0, 0),
                        Vector3.zero, setCurrentView, _settingsView));
            }
            else
            {
                StartCoroutine(_selectedView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                    Vector3.zero,
                    new Vector3(-(Screen.width / 2 + ((RectTransform) _settingsView.transform).rect.width), 0, 0),
                    null, null));
                StartCoroutine(
                    _settingsView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed,
                        new Vector3(Screen.width / 2 + ((RectTransform) _settingsView.transform).rect.width, 0, 0),
                        Vector3.zero, setCurrentView, _settingsView));
            }
        }
    }

    private void switchCurrentSelectedAreaButton(AreaButtonSelectedHandler newSelected)
    {
        // The old button's shrink and arrow-out animations start before the field is reassigned.
        // After that, the field points to the new button, which grows and brings its arrow in.
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground(_animationSpeed, AreaButtonSelectedHandler.ANIMATION_SHRINK));
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow(_animationSpeed, AreaButtonSelectedHandler.ANIMATION_TO_TOP));
        _currentAreaButtonSelectedBackground = newSelected;
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground(_animationSpeed, AreaButtonSelectedHandler.ANIMATION_GROW));
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow(_animationSpeed, AreaButtonSelectedHandler.ANIMATION_FROM_TOP));
    }

    private void setCurrentView(GameObject view)
    {
        // Deactivates the view being replaced, which is the one that just slid out.
        if (_selectedView != null)
        {
            _selectedView.SetActive(false);
            _selectedView = null;
        }

        if (view != null)
        {
            _selectedView = view;
            // Moves the new view under this object's parent, keeping its world pose, then resets
            // its scale and local position so it sits centred.
            _selectedView.transform.SetParent(transform.parent, true);
            _selectedView.transform.localScale = Vector3.one;
            _selectedView.transform.localPosition = Vector3.zero;
            _selectedView.SetActive(true);
        }

        // Clearing the flag here allows the next tab click.
        _processingViewSwitch = false;
    }
}
