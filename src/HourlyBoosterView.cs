/*
 * Displays the hourly booster state kept in the shared player data. While fewer than two boosters
 * are stored it shows a countdown, and it shows a badge with the count and a collect button. It
 * reacts to HourlyBoosterManager.EventBoosterUpdate; an update that is not the initial one counts
 * one more booster locally before the state switch. Update counts the local timer down while the
 * countdown is shown. Collecting sends the current booster data over the PS connection.
 */
using UnityEngine;
using UnityEngine.UI;

public class HourlyBoosterView : MonoBehaviour
{    
    [Header("View")]
    [SerializeField]
    private Image _background;
    [SerializeField]
    private Sprite _idle;

    [SerializeField]
    private Button _collectButton;

    [Header("Header Text")]
    [SerializeField]
    private GameObject _headerTextObject;
    [SerializeField]
    private Text _timeText;

    [Header("Notification")]
    [SerializeField]
    private Image _notificationImage;
    [SerializeField]
    private Text _notificationText;

    [SerializeField]
    private Animator _animator;
    /// <summary>
    /// Parameter names are hashed once, so SetBool avoids string lookups on every call.
    /// </summary>
    private int _notificationBoolHash = Animator.StringToHash("notification");
    private int _portalReadyBoolHash = Animator.StringToHash("portalReady");    

    /// <summary>
    /// Seconds until the next booster, counted down locally in Update. Awake sets it from the
    /// manager, and each booster update sets it from mCooldown.
    /// </summary>
    private float _timeUntilNext;
    private bool _updateTime;

    private void Awake()
    {
        HourlyBoosterManager.EventBoosterTimeUpdate += OnBoosterTimeUpdate;
        HourlyBoosterManager.EventBoosterUpdate += OnBoosterUpdate;
        // Runs the state switch once with isInit true, so nothing is incremented. The countdown it
        // sets is then replaced by the manager's remaining time on the next line.
        OnBoosterUpdate(true);
        _timeUntilNext = HourlyBoosterManager.nextBoosterIn;
    }

    private void OnBoosterTimeUpdate(string time)
    {
    }

    private void Update()
    {
        if (_updateTime)
        {
            // Rounds to whole seconds, so 59.6 shows as 60. The text is written before the
            // decrement.
            _timeText.text = Utility.FormatTime(Mathf.RoundToInt(_timeUntilNext), false);
            _timeUntilNext -= Time.deltaTime;
        }
    }

    /// <summary>
    /// On a real update, the stored count rises by one and the cooldown restarts. The manager is
    /// told only while the new count is below 2: going from 0 to 1 is forwarded, from 1 to 2 is
    /// not. The switch then writes the count and timer back into the player data and sets the
    /// badge, animator flags, countdown and button. Only counts 0, 1 and 2 are handled; any other
    /// count changes nothing here.
    /// </summary>
    private void OnBoosterUpdate(bool isInit)
    {
        var hourlyBooster = RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster;
        if (!isInit)
        {
            hourlyBooster.mAvailableCount++;
            hourlyBooster.mNextAvailableInSec = hourlyBooster.mCooldown;
            if (hourlyBooster.mAvailableCount < 2)
            {
                HourlyBoosterManager.UpdateBoosterData(hourlyBooster);
            }
        }

        switch (hourlyBooster.mAvailableCount)
        {
            //does not have booster
            case 0:
                RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mAvailableCount = 0;
                RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mNextAvailableInSec = hourlyBooster.mCooldown;
                _timeUntilNext = hourlyBooster.mCooldown;

                _notificationImage.enabled = false;
                _notificationText.text = string.Empty;
                _animator.SetBool(_notificationBoolHash, false);
                _animator.SetBool(_portalReadyBoolHash, false);

                _collectButton.interactable = false;

                _headerTextObject.SetActive(true);
                _timeText.enabled = true;
                _updateTime = true;
                break;
            //booster available
            case 1:
                _notificationImage.enabled = true;
                _animator.SetBool(_notificationBoolHash, true);
                _animator.SetBool(_portalReadyBoolHash, false);
                _notificationText.text = "1";
                _timeText.enabled = true;

                RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mAvailableCount = 1;
                RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mNextAvailableInSec = hourlyBooster.mCooldown;
                _timeUntilNext = hourlyBooster.mCooldown;

                _headerTextObject.SetActive(true);
                _updateTime = true;
                _collectButton.interactable = true;
                break;
            //max booster available
            case 2:
                _animator.SetBool(_portalReadyBoolHash, true);
                _notificationImage.enabled = true;
                _animator.SetBool(_notificationBoolHash, true);
                _notificationText.text = "2";
                // At two boosters the countdown is hidden and stopped, and the stored timer is
                // left unchanged.
                _timeText.enabled = false;

                _headerTextObject.SetActive(false);
                RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster.mAvailableCount = 2;
                _updateTime = false;
                _collectButton.interactable = true;
                break;
        }
    }

    /// <summary>
    /// Sends the current booster data with the flag set to true; this method changes no view state
    /// itself.
    /// </summary>
    public void OnCollectClicked()
    {
        RPC_PS_HourlyBooster_Collect collect = new RPC_PS_HourlyBooster_Collect(RPC_LS_ClientDatabaseInit.instance.playerData.mHourlyBooster);
        LIVE_TCP_Connection_PS.instance.SendToPS(collect, true);
    }

    /// <summary>
    /// Removes the handlers from the static events, which would otherwise keep calling into this
    /// destroyed view.
    /// </summary>
    private void OnDestroy()
    {
        HourlyBoosterManager.EventBoosterTimeUpdate -= OnBoosterTimeUpdate;
        HourlyBoosterManager.EventBoosterUpdate -= OnBoosterUpdate;
    }
}
