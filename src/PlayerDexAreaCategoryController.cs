/*
 * Switches among three tab views: inventory, profile and leaderboard. Start selects profile. Each
 * click handler ignores clicks on the tab already shown and clicks made while a switch is running.
 * It then moves the button highlight, slides the outgoing view off screen and slides the incoming
 * view to the centre. The offsets place inventory on the left, profile in the middle and
 * leaderboard on the right. Only the incoming animation receives setCurrentView and its view.
 * setCurrentView hides the old view, settles the new one and releases the lock.
 */
using UnityEngine;

public class PlayerDexAreaCategoryController : MonoBehaviour {

	[SerializeField]
    GameObject _inventoryView;

    [SerializeField]
    GameObject _profileView;

    [SerializeField]
    GameObject _leaderBoardView;

    [SerializeField]
    AreaButtonSelectedHandler _inventoryButtonSelectedBackground;

    [SerializeField]
    AreaButtonSelectedHandler _profileButtonSelectedBackground;

    [SerializeField]
    AreaButtonSelectedHandler _leaderBoardButtonSelectedBackground;


    [SerializeField]
    float _animationSpeed = 1.0f;


    /// <summary>
    /// The view currently shown. It is only assigned inside setCurrentView.
    /// </summary>
    GameObject _selectedView;

    AreaButtonSelectedHandler _currentAreaButtonSelectedBackground;

    /// <summary>
    /// Set to true on an accepted click and cleared only in setCurrentView. While it is true, every
    /// tab click is ignored.
    /// </summary>
    bool _processingViewSwitch = false;


    /// <summary>
    /// Profile is the starting tab. Its highlight animates on, and setCurrentView shows it at once
    /// without any slide.
    /// </summary>
    void Start()
    {
        _currentAreaButtonSelectedBackground = _profileButtonSelectedBackground;
        _currentAreaButtonSelectedBackground.isActivated = true;
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground(_animationSpeed, (uint)AreaButtonSelectedHandler.AnimationStates.ACTIVATE));
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow(_animationSpeed, (uint)AreaButtonSelectedHandler.ArrowAnimationStates.SHOW));
        setCurrentView(_profileView);
    }

    public void OnClickInventory()
    {
		// A click is accepted only for a different tab and only when no switch is in progress.
		if(_selectedView != _inventoryView && !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            this._processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_inventoryButtonSelectedBackground);

            // Activated before sliding so the view is visible while it moves in.
            _inventoryView.SetActive(true);

            if (_selectedView == _profileView)
            {
                // The off-screen distance is Screen.width / 2 plus the profile rect's width, for
                // every view. Screen.width is an int, so the division truncates. For example, 1080
                // and a 900-wide rect give 540 + 900 = 1440. Leaving inventory, the outgoing view
                // moves right by this amount.
                StartCoroutine(_profileView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width, 0, 0)));
            }

            else
            {
                StartCoroutine(_leaderBoardView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width, 0, 0)));
            }

            // Inventory enters from the left. setCurrentView and _inventoryView are passed with
            // this animation, the only call here that carries setCurrentView.
            StartCoroutine(_inventoryView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3(-(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width), 0, 0), Vector3.zero, setCurrentView, _inventoryView));
        }
    }

    public void onClickProfile()
    {
        if (_selectedView != _profileView && !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            this._processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_profileButtonSelectedBackground);

            _profileView.SetActive(true);

            // Profile sits in the middle, so it enters from the right when leaving inventory and
            // from the left when leaving leaderboard.
            if (_selectedView == _inventoryView)
            {
                StartCoroutine(_inventoryView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3(-(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width), 0, 0)));
                StartCoroutine(_profileView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width, 0, 0), Vector3.zero, setCurrentView, _profileView));
            }

            else
            {
                StartCoroutine(_leaderBoardView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width, 0, 0)));
                StartCoroutine(_profileView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3(-(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width), 0, 0), Vector3.zero, setCurrentView, _profileView));
            }
        }
    }

    public void onClickLeaderBoard()
    {
        if (_selectedView != _leaderBoardView&& !_processingViewSwitch)
        {
            AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
            this._processingViewSwitch = true;
            switchCurrentSelectedAreaButton(_leaderBoardButtonSelectedBackground);

            _leaderBoardView.SetActive(true);
            // Leaderboard is the rightmost tab, so whichever view is leaving moves left and
            // leaderboard enters from the right.
            if (_selectedView == _profileView)
            {
                StartCoroutine(_profileView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3(-(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width), 0, 0)));
            }

            else
            {
                StartCoroutine(_inventoryView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3(-(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width), 0, 0)));
            }

            StartCoroutine(_leaderBoardView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3(Screen.width / 2 + _profileView.transform.GetComponent<RectTransform>().rect.width, 0, 0), Vector3.zero, setCurrentView, _leaderBoardView));
        }
    }

    /// <summary>
    /// Switches the current selected area button.
    /// </summary>
    /// <param name="newSelected">The new selected button</param>
    void switchCurrentSelectedAreaButton(AreaButtonSelectedHandler newSelected)
    {
        // Both coroutines for the old button start before the reference is swapped, so the
        // deactivate and hide animations target the old button and the activate and show
        // animations target the new one, all running together.
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground(_animationSpeed, (uint)AreaButtonSelectedHandler.AnimationStates.DEACTIVATE));
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow(_animationSpeed, (uint)AreaButtonSelectedHandler.ArrowAnimationStates.HIDE));
        _currentAreaButtonSelectedBackground = newSelected;
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground(_animationSpeed, (uint)AreaButtonSelectedHandler.AnimationStates.ACTIVATE));
        StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow(_animationSpeed, (uint)AreaButtonSelectedHandler.ArrowAnimationStates.SHOW));
    }

    /// <summary>
    /// Hides and forgets the previous view. It then reparents the new view under this transform
    /// while keeping its world position, resets local scale and position, and shows it. A null view
    /// leaves nothing selected. The lock is cleared in every case.
    /// </summary>
    void setCurrentView(GameObject view)
    {
        if(this._selectedView != null)
        {
            _selectedView.SetActive(false);
            this._selectedView = null;
        }

        if (view != null)
        {
            this._selectedView = view;
            _selectedView.transform.SetParent(transform, true);
            _selectedView.transform.localScale = Vector3.one;
            _selectedView.transform.localPosition = Vector3.zero;
            _selectedView.SetActive(true);
        }

        _processingViewSwitch = false;
    }
}
