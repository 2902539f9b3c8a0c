/*
 * Drives a rewarded-video button with a cooldown. Awake hides the button when ads aren't ready.
 * Otherwise it reads or creates a stored Unix-seconds timestamp for when the next reward can be
 * collected, works out the seconds left, and sets the button, text and animator. Update counts
 * that value down while the static UpdateTime flag is on, then enables the button. Each
 * AdManager.EventRewarding raise restarts the cooldown and stores a new timestamp.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdButton : MonoBehaviour
{

	[SerializeField]
	private Button _button;

	[SerializeField]
	private Animator _animator;
	
	[SerializeField]
	private Text _timeText;
	
	private float _timeUntilNext;
	private int _timeStampCollectable;

	/// <summary>
	/// Static, so the flag is shared by every AdButton instance.
	/// </summary>
	public static bool UpdateTime{ get; set; }

	private void Awake()
	{
		if (!SingletonMonobehaviour<AdManager>.Instance.AdsReady) {
			gameObject.SetActive(false);
			return;
		}
            
		// With no stored key the first run starts a full cooldown: with now at 1000 s and a
		// cooldown of 300, 1300 is stored.
		if (!ObscuredPrefs.HasKey("RewardCollectableAt")) { 
			_timeStampCollectable = (int)DateTime.UtcNow.Subtract(Utility.UnixTimeStart).TotalSeconds + RPC_LS_ClientDatabaseInit.instance.mAdvertiseRewardCooldown;

			ObscuredPrefs.SetInt("RewardCollectableAt", _timeStampCollectable);
		} 
		else {
			_timeStampCollectable =  ObscuredPrefs.GetInt("RewardCollectableAt");
		}

		AdManager.EventRewarding += OnEventRewarding;

		// A stored 1300 with now at 1240 gives 60 seconds left; a zero or negative result means
		// the reward is ready.
		_timeUntilNext = (int)(Utility.UnixTimeStart.AddSeconds(_timeStampCollectable) - DateTime.UtcNow).TotalSeconds;

		UpdateTime = _timeUntilNext > 0;
        
		_button.interactable = _timeUntilNext <= 0;

		if (_timeUntilNext <= 0) {
			_timeText.text = Utility.FormatTime(0);
			_animator.SetTrigger("ready");    
		}
	}
	
	private void Update()
	{
		if (UpdateTime) { //if is watching and the time for reward is not done yet
			_timeText.text = Utility.FormatTime(Mathf.RoundToInt(_timeUntilNext));
			_timeUntilNext -= Time.deltaTime;

			// Rounding ends the countdown once under half a second remains.
			if (Mathf.RoundToInt(_timeUntilNext) <= 0) {

				_timeText.text = Utility.FormatTime(0);
					
				UpdateTime = false;

                _button.interactable = true;

				_animator.SetTrigger("ready");
			}
		}
	}

	public void OnClickHandler()
	{
		SingletonMonobehaviour<AdManager>.Instance.ShowAd("rewardedVideo");
	}

	public void OnEventRewarding()
	{
		_timeStampCollectable = (int)DateTime.UtcNow.Subtract(Utility.UnixTimeStart).TotalSeconds + RPC_LS_ClientDatabaseInit.instance.mAdvertiseRewardCooldown;
		ObscuredPrefs.SetInt("RewardCollectableAt", _timeStampCollectable);

		_timeUntilNext = RPC_LS_ClientDatabaseInit.instance.mAdvertiseRewardCooldown;

		_animator.SetTrigger("collected");

		UpdateTime = true;

        _button.interactable = false;
	}

	private void OnDestroy() {
		AdManager.EventRewarding -= OnEventRewarding;
	}
}
