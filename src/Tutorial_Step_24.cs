/*
 * Intro carousel: each page index picks a background sprite from _loopImages plus a localized
 * header and subtext. The user moves between pages with the next and previous buttons or with a
 * horizontal swipe. Buttons are toggled so the first page hides the previous control, and the last
 * page hides next and enables continue. Swipes are read each frame from the mouse or the first
 * touch, and only while the pointer is over a 2D collider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_24 : TutorialBasePopUp {

    [Space(10)]
    [Header("INTRO")]
    [SerializeField]
    private List<string>                    _locaKeys                           = null;
    [SerializeField]
    private Text                            _textReference                      = null;
    [SerializeField]
    private GameObject                      _textHolder                         = null;

    private int                             _contentIndex                       = 0;
    private int                             _amountNoChoosed                    = 0;
    [SerializeField]
    private Animator                        _animator                           = null;
    [SerializeField]
    private Text                            _continueText                       = null;

    [SerializeField]
    private GameObject                      _prevButtonHolder                   = null;
    [SerializeField]
    private GameObject                      _nextButtonHolder                   = null;

    [SerializeField]
    private Image                           _backgroundReference                = null;
    [SerializeField]
    private Text                            _header, _sub                       = null;
    [SerializeField]
    private List<Sprite>                    _loopImages                         = new List<Sprite>();
    private int                             _currentIndex                       = 0;
    [SerializeField]
    private Button                          _backButton                         = null;
    [SerializeField]
    private Button                          _nextButton                         = null;
    [SerializeField]
    private Button                          _continueButton                     = null;

    [SerializeField]
    private List<RectTransform>             _transformsToRebuild                = null;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    /// <summary>
    /// Cleared at the start of a page change and set again at the end of InitializeLayout.
    /// </summary>
    private bool changePossible = true;


    #region TUTORIAL BASE POPUP IMPLEMENTATION

    public override void Execute()
    {
        _prevButtonHolder.SetActive(false);
        // Starts on page 0 with back and continue locked.
        _backButton.interactable        = false;
        _continueButton.interactable    = false;
        InitializeLayout();

        // Applies the new text sizes in the listed layouts at once rather than at the next layout
        // pass.
        foreach (RectTransform transform in _transformsToRebuild)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
        }
    }

    public void IncreaseIndex()
    {

    }

    #endregion

    #region Swipe Methods

    public void Update()
    {
        if (Application.isMobilePlatform)
        {
            SwipeMobile();
        }
        else
        {
            // A zero-direction 2D raycast at the cursor's world point tests whether the cursor is
            // over a collider; without a hit, no swipe is read.
            Vector3 wp                                  = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit                            = Physics2D.Raycast(wp, Vector2.zero);
            if (hit && hit.collider != null)
            { 
                SwipeEditor();
            }
        }
    }

    private void SwipeEditor()
    {
        // The press position is stored on button down and compared on release; both must happen
        // while the cursor is over a collider, since this method runs only then.
        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos                               = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos                              = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            currentSwipe                                = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            // Normalizing turns the drag into a direction, so the thresholds test angle rather
            // than distance, and |y| < 0.5 keeps swipes within 30° of horizontal. E.g. dragging
            // from (300, 200) to (100, 220) gives about (-0.995, 0.0995), a leftward swipe that
            // calls NextClicked.
            currentSwipe.Normalize();

            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                NextClicked();
            }
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                PrevClicked();
            }
        }
    }

    private void SwipeMobile()
    {
        if (Input.touches.Length > 0)
        {
            // Only the first touch is tracked, with the same start and end rule as the mouse.
            Touch t                                     = Input.GetTouch(0);
            Vector3 wp                                  = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));
            RaycastHit2D hit                            = Physics2D.Raycast(wp, Vector2.zero);

            if (hit && hit.collider)
            {
                if (t.phase == TouchPhase.Began)
                {
                    firstPressPos                               = new Vector2(t.position.x, t.position.y);
                }
                if (t.phase == TouchPhase.Ended)
                {
                    secondPressPos                              = new Vector2(t.position.x, t.position.y);
                    // Built as a Vector3 and converted to the Vector2 field, dropping z.
                    currentSwipe                                = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                    currentSwipe.Normalize();

                    if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        NextClicked();
                    }
                    if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        PrevClicked();
                    }
                }
            }
        }
    }

    public void NextClicked()
    {
        if (changePossible)
        {
            changePossible = false;
        
            _currentIndex++;
            // Clamps at the last page, so extra swipes stay there. E.g. with three images, two
            // next steps reach index 2, which hides next and enables continue; at index 1 the else
            // branch shows previous and keeps continue locked.
            if (_currentIndex > _loopImages.Count - 1)
                _currentIndex = _loopImages.Count - 1;

            if(_currentIndex == (_loopImages.Count - 1))
            {
                _nextButtonHolder.SetActive(false);
                _nextButton.interactable        = false;
                _continueButton.interactable    = true;
            }
            else
            {
                _prevButtonHolder.SetActive(true);
                _backButton.interactable = true;

                _continueButton.interactable = false;
            }

            InitializeLayout();
        }
    }

    public void PrevClicked()
    {
        if (changePossible)
        {
            changePossible = false;

            _currentIndex--;
            // Clamps at page 0, where previous is hidden and next is shown again.
            if (_currentIndex < 0)
                _currentIndex = 0;

            if (_currentIndex == 0)
            {
                _prevButtonHolder.SetActive(false);
                _backButton.interactable        = false;

                _nextButton.interactable        = true;
                _nextButtonHolder.SetActive(true);
                _continueButton.interactable = false;
            }
            else
            {
                _prevButtonHolder.SetActive(true);
                _backButton.interactable = true;

                _nextButton.interactable = true;
                _nextButtonHolder.SetActive(true);
                _continueButton.interactable = false;
            }


            InitializeLayout();
        }
    }

    private void InitializeLayout()
    {
        // Header and subtext keys end in the page index, e.g. page 2 reads
        // "TUTORIAL_STEP_24_HEADER_2" and "TUTORIAL_STEP_24_FLUFF_2", so every image needs a
        // matching key pair.
        _backgroundReference.sprite     = _loopImages[_currentIndex];
        _header.text                    = Localization.Get("TUTORIAL_STEP_24_HEADER_" + _currentIndex);
        _sub.text                       = Localization.Get("TUTORIAL_STEP_24_FLUFF_" + _currentIndex);

        changePossible                  = true;

    }

    public override void NextState()
    {
        ChangeTutorialState();
    }


    #endregion

}
