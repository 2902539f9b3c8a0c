/*
 * A main menu tab button. Setting IsActive swaps between the normal and selected sprites, width
 * and label. A "Highlight" animator bool follows a stored pref for the target page. OnSelect
 * raises a static event naming the target page unless the menu is already showing that page.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class NewMainMenuButton : MonoBehaviour {

    //----------------------------------------------
    // Public Events 
    //----------------------------------------------

    public delegate void OnMainMenuButton(MAINMENUSTATE target);
    /// <summary>
    /// Shared by all buttons. The empty default handler allows invocation with no subscribers.
    /// </summary>
    public static event OnMainMenuButton EventOnMainMenuButton = target => { }; 

    [SerializeField]
    private MAINMENUSTATE _targetPage;

    [SerializeField]
    private GameObject _textGO;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Image _iconInvert;

    [SerializeField]
    private Sprite _normalIcon;
    [SerializeField]
    private Sprite _selectedIcon;

    [SerializeField]
    private RectTransform _blinkLayer;

    [SerializeField]
    private Image _background;
    [SerializeField]
    private Sprite _normalBackground;
    [SerializeField]
    private Sprite _selectedBackground;
    [SerializeField]
    private Animator _animator;

    //Properties
    public MAINMENUSTATE TargetPage { get { return _targetPage; } }

    private bool _isActive;
    public bool IsActive {
        get { return _isActive; }
        // The setter redraws every time, even when the value has not changed.
        set {
            _isActive = value;
            UpdateVisuals();
        }
    }

    public bool Interactable {
        get { return GetComponent<Button>().interactable; }
        set { GetComponent<Button>().interactable = value; }
    }



    void OnDisable () {		
	}

    private void UpdateVisuals()
    {
        if (IsActive)
        {
            _icon.sprite = _selectedIcon;
            _background.sprite = _selectedBackground;
            // The active look uses a min width of 422 instead of 215, raises both icons 15 units
            // and shows the label. SetNativeSize resizes the background to the new sprite.
            GetComponent<LayoutElement>().minWidth = 422;
            _background.SetNativeSize();
            _icon.rectTransform.localPosition = new Vector3(0, 15, 0);
            _iconInvert.rectTransform.localPosition = new Vector3(0, 15, 0);
            _textGO.SetActive(true);
            // Glow is refreshed only when the button becomes active. Going inactive leaves the
            // animator as it was.
            UpdateGlow();
        }
        else
        {
            _icon.sprite = _normalIcon;
            _background.sprite = _normalBackground;
            GetComponent<LayoutElement>().minWidth = 215;
            _background.SetNativeSize();
            _icon.rectTransform.localPosition = Vector3.zero;
            _iconInvert.rectTransform.localPosition = Vector3.zero;
            _textGO.SetActive(false);
        }
    }

    public void UpdateGlow()
    {
        if (_animator != null)
        {
            _animator.SetBool("Highlight", GetGlowStatus());
        }
    }

    public void ActivateGlow(bool value)
    {
        if (_animator != null)
        {
            // Sets Highlight directly, ignoring the stored pref. A later UpdateGlow overwrites it.
            _animator.SetBool("Highlight", value);
        }
    }

    public void OnSelect()
    {
        // From SUPPORT, every page except GAME raises the event, SUPPORT included. From any other
        // state, only a different page does.
        if (BaseManager<MAINMENUSTATE>.activeState == MAINMENUSTATE.SUPPORT)
        {
            if (_targetPage != MAINMENUSTATE.GAME)
            {
                EventOnMainMenuButton(_targetPage);
            }
        }
        else if (_targetPage != BaseManager<MAINMENUSTATE>.activeState)
        {
            EventOnMainMenuButton(_targetPage);
        }
        
    }

    void Awake()
    {
        IsActive = false;
        // UpdateVisuals skips glow on the inactive path, so the glow is synced here once.
        UpdateGlow();
    }

    private bool GetGlowStatus()
    {
        // Glow is on when the obscured pref keyed by the target page's enum name is positive.
        return ObscuredPrefs.GetInt(_targetPage.ToString()) > 0;
    }
}
