/*
 * Base for tutorial popups: each one reports the state it tracks and offers empty Execute and
 * NextState hooks for subclasses. ChangeTutorialState raises a static event carrying the
 * configured target state.
 */
using UnityEngine;

public delegate void ChangeStateOfTutorial(TUTORIAL_STATE state);

public class TutorialBasePopUp : MonoBehaviour, ITutorialBase
{
    [Space(10)]
    [Header("DEFAULT STEP SETTINGS")]
    [SerializeField]
    private TUTORIAL_STATE          _trackingState;
    [SerializeField]
    private TUTORIAL_STATE          _targetState;
    
    [SerializeField]
    protected Animator              _animatorController                 = null;

    public TUTORIAL_STATE TrackingState
    {
        get
        {
            return _trackingState;
        }
    }

    public void ChangeTutorialState()
    {
        EventTutorialStateChange(_targetState);
    }

    public virtual void Execute()
    {
    }

    public virtual void NextState()
    {

    }

    /// <summary>
    /// Static, so one subscription hears state changes from every popup.
    /// </summary>
    public static event ChangeStateOfTutorial EventTutorialStateChange = delegate { }; //invoked when tutorial changes its state
}
