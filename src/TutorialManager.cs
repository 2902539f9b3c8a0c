/*
 * Runs the tutorial as a sequence of states, each backed by a popup prefab. Init maps prefabs to
 * states by their names, subscribes tutorialState to TutorialBasePopUp.EventTutorialStateChange
 * and enters the configured start state. Each state change destroys the current popup, sets the
 * background and camera clearing, instantiates and stretches the new popup, sends tracking data
 * and calls its Execute. Reaching COUNT raises EventTutorialFinished instead. Clicks on the shared
 * overlay are routed by ExecuteClickEvent to the current state's step component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;


public class TutorialManager : SingletonMonobehaviour<TutorialManager>
{
	[SerializeField] private TUTORIAL_STATE _initState;
	[SerializeField] private RawImage _backgroundReference;
	[SerializeField] private Sprite _normalBackground;
	[SerializeField] private Sprite _duelBackground;
	[SerializeField] private List<GameObject> _tutorialPopUps;
	[SerializeField] private GameObject _clickOverlay;
	
	/// <summary>
	/// Keyed by state; filled once in Init and read on every state change.
	/// </summary>
	private Dictionary<TUTORIAL_STATE, GameObject> _tutorialSteps = new Dictionary<TUTORIAL_STATE, GameObject>();
	private GameObject _currentPopUp;
	private TUTORIAL_STATE _tutorialState;
	private TUTORIAL_STATE _currentState;
	private int _selectedDeckId;
	private int _selectedDeckColor;
	
	public GameObject currentPopUp { get { return _currentPopUp; } }

	public TUTORIAL_STATE currentState {get {return _currentState;}}

	protected override void Init()
	{
	
		TutorialBasePopUp.EventTutorialStateChange += tutorialState;
		
		foreach(GameObject step in _tutorialPopUps)
		{
			// The third '_'-separated part of a prefab name is its state number, so
			// Tutorial_Step_07 maps to state 7. Names with fewer than three parts throw, a
			// non-numeric part gives 0 because TryParse sets index to 0, and two prefabs with the
			// same number make Add throw.
			string[] splitStrings = step.name.Split('_');
			int index = 0;
			int.TryParse(splitStrings[2], out index);
			_tutorialSteps.Add((TUTORIAL_STATE)index, step);
		}
		
		// Must run after the dictionary is filled, because tutorialState looks up the prefab
		// there.
		tutorialState(_initState);
		
		AudioManager.PlayAudio(BGMFILES.MAINTHEME, 1.0f);
	} 
	
	public static void TrackProgress(TUTORIAL_STATE currentState)
	{
		// The server event carries the device ID and the state's integer value.
		RPC_TS_Event trackingCall = new RPC_TS_Event(TrackingEventType.TUTORIAL,
		                                             TrackingEventSubType.TUTORIAL_STEP,
		                                             0,
		                                             new RPC_Data_TS_EventData(  TrackingEventDataKey.DEVICE_UUID, Utility.deviceId),
		                                             new RPC_Data_TS_EventData( TrackingEventDataKey.TUTORIAL_STEP, ((int)currentState).ToString()));
		
		LIVE_TCP_Connection_TS.instance.SendToTS(trackingCall);
		
		// The analytics step uses the enum's name, such as Step_TUTORIAL_STATE_05, rather than its
		// integer value.
		Analytics.CustomEvent("TutorialNewInitial", new Dictionary<string, object>()
		{
			{"Step","Step_"+currentState }
		});
		
	}
	
	public static void TrackCombatProgress(uint combatId, uint turn, int trackingState)
	{
	
		RPC_TS_Event trackingCall = new RPC_TS_Event(TrackingEventType.TUTORIAL,
		                                             TrackingEventSubType.TUTORIAL_COMBAT,
		                                             0,
		                                             new RPC_Data_TS_EventData( TrackingEventDataKey.DEVICE_UUID, Utility.deviceId),
		                                             new RPC_Data_TS_EventData( TrackingEventDataKey.TUTORIAL_STEP, trackingState.ToString()),
		                                             new RPC_Data_TS_EventData( TrackingEventDataKey.TUTORIAL_COMBAT, combatId.ToString()),
		                                             new RPC_Data_TS_EventData( TrackingEventDataKey.TUTORIAL_COMBAT_TURN, turn.ToString()));
		
		LIVE_TCP_Connection_TS.instance.SendToTS(trackingCall);
		
		// Uses the combat ID as the key and the turn as the value, so combat 2 on turn 3 logs
		// Combat_2 = Turn_3.
		Analytics.CustomEvent("TutorialCombat", new Dictionary<string, object>()
		{
			{"Combat_"+ combatId, "Turn_" + turn}
		});
	}

	/// <summary>
	/// Each listed state expects its popup to carry the matching Tutorial_Step component; states
	/// that are not listed ignore the click.
	/// </summary>
	public void ExecuteClickEvent()
	{
		switch (_currentState) 
		{

			case TUTORIAL_STATE.TUTORIAL_STATE_01:
				_currentPopUp.GetComponent<Tutorial_Step_01>().IncreaseIndex();
				break;
			
			case TUTORIAL_STATE.TUTORIAL_STATE_02:
				_currentPopUp.GetComponent<Tutorial_Step_02>().IncreaseIndex();
				break;
	
			case TUTORIAL_STATE.TUTORIAL_STATE_03:
				_currentPopUp.GetComponent<Tutorial_Step_03>().IncreaseIndex();
				break;
				
			case TUTORIAL_STATE.TUTORIAL_STATE_04:
				_currentPopUp.GetComponent<Tutorial_Step_04>().IncreaseIndex();
				break;
				
			case TUTORIAL_STATE.TUTORIAL_STATE_05:
				_currentPopUp.GetComponent<Tutorial_Step_05>().NextState();
				break;
				
			case TUTORIAL_STATE.TUTORIAL_STATE_08:
				_currentPopUp.GetComponent<Tutorial_Step_08>().NextState();
				break;
	
			case TUTORIAL_STATE.TUTORIAL_STATE_09:
				_currentPopUp.GetComponent<Tutorial_Step_09>().Continue();
				break;
			
			case TUTORIAL_STATE.TUTORIAL_STATE_10:
				_currentPopUp.GetComponent<Tutorial_Step_10>().IncreaseIndex(false);
				break;
				
			case TUTORIAL_STATE.TUTORIAL_STATE_11:
				_currentPopUp.GetComponent<Tutorial_Step_11>().IncreaseIndex();
				break;
			
			case TUTORIAL_STATE.TUTORIAL_STATE_12:
				_currentPopUp.GetComponent<Tutorial_Step_12>().IncreaseIndex();
				break;
			case TUTORIAL_STATE.TUTORIAL_STATE_13:
				_currentPopUp.GetComponent<Tutorial_Step_13>().IncreaseIndex();
				break;
	
			case TUTORIAL_STATE.TUTORIAL_STATE_16:
				_currentPopUp.GetComponent<Tutorial_Step_16>().NextState();
				break;
				
			case TUTORIAL_STATE.TUTORIAL_STATE_17:
				_currentPopUp.GetComponent<Tutorial_Step_17>().IncreaseIndex();
				break;
			
			case TUTORIAL_STATE.TUTORIAL_STATE_18:
				// Once isGameOver is set, a click calls Continue instead of advancing the index.
				if(_currentPopUp.GetComponent<Tutorial_Step_18>().isGameOver)
				{
					_currentPopUp.GetComponent<Tutorial_Step_18>().Continue();
				}
				else
				{
					_currentPopUp.GetComponent<Tutorial_Step_18>().IncreaseIndex();
				}
				break;	
			
			case TUTORIAL_STATE.TUTORIAL_STATE_19:
				_currentPopUp.GetComponent<Tutorial_Step_19>().IncreaseIndex();
				break;
				
			case TUTORIAL_STATE.TUTORIAL_STATE_20:
				_currentPopUp.GetComponent<Tutorial_Step_20>().NextState();
				break;
							
			case TUTORIAL_STATE.TUTORIAL_STATE_22:
				_currentPopUp.GetComponent<Tutorial_Step_22>().IncreaseIndex();
				break;								
			
			default:
				break;
		}
	}
	
	protected override void CleanUp()
	{
		// Removes the handler added in Init, so the event stops calling into a destroyed manager.
		TutorialBasePopUp.EventTutorialStateChange -= tutorialState;
	}
	
	/// <summary>
	/// Starts with an empty handler, so OnRegister can raise it without a null check.
	/// </summary>
	public static event TutorialFinishedDelegate EventTutorialFinished = delegate { };
	
	public void OnRegister()
	{
		EventTutorialFinished();
	}

    /// <summary>
    /// Mainly executed when tutorial steps are changing
    /// Destorying the current tutorial and instantiates the new one
    /// </summary>
    /// <param name="value"></param>
	public void tutorialState(TUTORIAL_STATE value)
	{
	    
	    //tutorial over
	    if(value == TUTORIAL_STATE.COUNT)
	    {
	        // COUNT ends the tutorial: the finished event fires and no popup is created.
	        OnRegister();
	        return;
	    }
	    
        // Only state 11 hides the background image and clears depth only; every other state shows
        // the image and clears to the skybox.
        if (value != TUTORIAL_STATE.TUTORIAL_STATE_11)
        {
            _backgroundReference.enabled = true;
            Camera.main.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            _backgroundReference.enabled = false;

            Camera.main.clearFlags = CameraClearFlags.Depth;
        }

        // States 04 and 18 use the duel background; all other states use the normal one.
        if (value == TUTORIAL_STATE.TUTORIAL_STATE_04 || value == TUTORIAL_STATE.TUTORIAL_STATE_18)
		{
			_backgroundReference.texture = _duelBackground.texture;
		}
		else
		{
			
			_backgroundReference.texture = _normalBackground.texture;
		}
	    // Set before the swap, so ExecuteClickEvent already routes clicks to the new state.
	    _currentState = value;
	    
	    if(_currentPopUp != null)
	    {
	        // Destroy takes effect at the end of the frame, so the old popup briefly exists
	        // alongside the new one.
	        Destroy(_currentPopUp);
	        _currentPopUp = null;
	    }
	    
	    // Throws KeyNotFoundException if no prefab was registered for this state.
	    _currentPopUp = (GameObject)Instantiate(_tutorialSteps[value]);
	    _currentPopUp.transform.SetParent(transform);
		_currentPopUp.transform.localScale = Vector3.one;
		_currentPopUp.transform.localPosition = Vector3.zero;
		// Zero offsets stretch the popup to fill the manager's rect.
		_currentPopUp.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
		_currentPopUp.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
		
		// Only entering the configured start state notifies GameInitializer; this includes the
		// first call made from Init.
		if(value == _initState)
		{
		    SingletonMonobehaviour<GameInitializer>.Instance.OnDirectAfterTutorial(ASSETBUNDLE_DOWNLOAD.DUE_TUTORIAL);
		}
		
	    // Tracking uses the popup's own TrackingState, not the value passed in.
	    TrackProgress(_currentPopUp.GetComponent<TutorialBasePopUp>().TrackingState);
        _currentPopUp.GetComponent<TutorialBasePopUp>().Execute();
        // Keeps the click overlay above the newly added popup so it still receives clicks.
        _clickOverlay.transform.SetAsLastSibling();
	}
	
	public void ActivateClickOverlay(bool value)
    {
        // raycastTarget decides whether the overlay catches clicks; it is also moved above the
        // current popup.
        _clickOverlay.GetComponent<UnityEngine.UI.Image>().raycastTarget = value;
        _clickOverlay.transform.SetAsLastSibling();
    }
}
