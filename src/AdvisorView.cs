/*
 * Steps a UI text through a list of localization keys, showing one localized string at a time.
 * Setting CurrentIndex drives everything: an index inside the list updates the text and fires
 * EventNext, and an index past the end hides the view. OnEnable restarts at zero, and Next
 * advances by one. OnHide fires EventFinished, then destroys or deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AdvisorView : MonoBehaviour {

    [SerializeField] bool _destroyOnFinish;
    [SerializeField] bool _disableHideAnimation;

    [SerializeField]
    Animator _animatorController;

    [SerializeField]
    string[] _locaKeys = null;

    [SerializeField]
    Text _advisorText = null;

    [SerializeField]
    UnityEvent _eventNext = null;

    [SerializeField]
    UnityEvent _eventFinished = null;

    int _currentIndex;


    public bool DestroyOnFinish {
        get{ return _destroyOnFinish; }
        set{ _destroyOnFinish = value; }
    }

    public bool DisableHideAnimation {
        get{ return _disableHideAnimation; }
        set{ _disableHideAnimation = value; }
    }

    public Animator AnimatorController {
        get{ return _animatorController; }
        set{ _animatorController = value; }
    }


    public string[] LocaKeys {
        get { return _locaKeys; }
        set {
            _locaKeys = value;
            // Resetting the index shows the first key at once, while null or empty keys hide the
            // view straight away.
            CurrentIndex = 0;
            if (_locaKeys != null && _locaKeys.Length > 0) {
                // If the object was inactive, activating it runs OnEnable, which sets the index to
                // zero again.
                this.gameObject.SetActive (true);
            }
        }
    }

    public Text AdvisorText {
        get { return _advisorText; }
        set { _advisorText = value; }
    }

    public UnityEvent EventNext {
        get { return _eventNext; }
        set { _eventNext = value; }
    }

    public UnityEvent EventFinished {
        get { return _eventFinished; }
        set { _eventFinished = value; }
    }

    public int CurrentIndex {
        get { return _currentIndex; }
        set { 
            _currentIndex = value;
            // With three keys, indices 0 to 2 show text, and Next from 2 gives 3, which hides.
            if (LocaKeys != null && _currentIndex < LocaKeys.Length) {
                AdvisorText.text = Localization.Get (LocaKeys [_currentIndex]);
                EventNext.Invoke ();
            } else {
                // This path finishes at once instead of waiting for a hide animation.
                if (DisableHideAnimation) {
                    if (AnimatorController != null) {
                        AnimatorController.SetTrigger ("InstantHide");
                    }
                    OnHide ();
				} else {
					Hide ();
				}
            }
        }
    }

    public void OnEnable() {
        CurrentIndex = 0;
    }

    public void Next() {
        CurrentIndex++;
    }

    public void Hide() {
		if (AnimatorController != null) {
            // With an Animator, this method only sets the trigger and does not call OnHide itself.
            AnimatorController.SetTrigger ("Hide");
		} else {
			OnHide ();
		}
    }

    public void OnHide() {
        EventFinished.Invoke ();
		if (DestroyOnFinish) {
			Destroy (this.gameObject);
		} else {
			this.gameObject.SetActive (false);
		}
    }
}
