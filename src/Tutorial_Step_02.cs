/*
 * Tutorial step that asks the player for GPS location permission and records each choice as a
 * tracking event. Execute checks GpsChecker.CheckRequired and, when no check is needed, goes
 * straight to the success sequence. That sequence plays "Happy", hides the buttons and divider,
 * then advances after three seconds. Execute also subscribes OnRefreshGps to GpsChecker.OnRefresh,
 * and NextState removes that subscription. The button handlers pick between requesting permission,
 * opening the settings page, or skipping the step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Tutorial_Step_02 : TutorialBasePopUp
{
    #region SerializeFields

    [Space(10), Header("INTRO")]
    [SerializeField] private List<string> _locaKeys;
    [SerializeField] private Text _textReference;
    [SerializeField] private GameObject _textHolder;

    [SerializeField]
    private int _bufferRadiusInTiles = 1; // The number of tiles requested in every direction

    #endregion

    #region Variables

    private int _contentIndex = 0;
    private int _amountNoChoosed = 0;

    [SerializeField] private GameObject _gpsNotEnabledGO;
    [SerializeField] private Animator _animator;
    [SerializeField] private Text _continueText;

    [SerializeField] private string _coalaUrl;
    [SerializeField] private int[] _coalaZoom;
    [SerializeField] private string _devKey;
    [SerializeField] private string _publicKey;

    [SerializeField] private GpsChecker _gpsChecker;

    [SerializeField] private Text _buttonMainText;
    [SerializeField] private Text _buttonSubText;

    [SerializeField] private GameObject _permissionButtonHolder;
    [SerializeField] private GameObject _laterButtonHolder;
    [SerializeField] private GameObject _devider;

    [SerializeField] private List<RectTransform> _transformsToRebuild;

    #endregion

    #region MonoBehaviour Functions

    public override void Execute()
    {
        // This path does not return, so the refresh subscription and layout rebuild below still
        // run.
        if (!GpsChecker.CheckRequired)
        {
            TrackProgress(TrackingEventDataKey.FINAL_STATE_SEEN, 1);

            _animator.SetTrigger("Happy");

            _devider.SetActive(false);
            _permissionButtonHolder.SetActive(false);
            _laterButtonHolder.SetActive(false);

            StartCoroutine(WaitAndContinue(3.0f));
        }

        // Paired with the unsubscribe in NextState. Both exits from this step, OnLaterButton and
        // WaitAndContinue, go through NextState.
        GpsChecker.OnRefresh += OnRefreshGps;
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);

        // Forces the listed layouts to recalculate now, so the button texts are sized correctly in
        // the first visible frame.
        foreach (RectTransform rectTransform in _transformsToRebuild)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }
    }

    #endregion

    #region Core Functions

    public void IncreaseIndex()
    {
    }

    /// <summary>
    /// Sends a TUTORIAL/GPS tracking event carrying the device id and the given key, with "-" as
    /// the key's value.
    /// </summary>
    private void TrackProgress(TrackingEventDataKey key, int value = 0)
    {
        RPC_TS_Event eventData = new RPC_TS_Event(TrackingEventType.TUTORIAL, TrackingEventSubType.GPS, 0, new RPC_Data_TS_EventData[]
        {
            new RPC_Data_TS_EventData(TrackingEventDataKey.DEVICE_UUID, Utility.deviceId),
            new RPC_Data_TS_EventData(key, "-")
        });
        LIVE_TCP_Connection_TS.instance.SendToTS(eventData, false);
    }

    public void OnFullExperienceButton()
    {
        // There are three outcomes. If permission can no longer be asked, the settings page opens.
        // If it can be asked, permission is requested. If no check is required, the same success
        // sequence as in Execute runs.
        if (GpsChecker.CheckRequired)
        {
            if (!_gpsChecker.CanAskPermission)
            {
                TrackProgress(TrackingEventDataKey.GPS_TAP_SETTINGS, 1);

                _gpsChecker.OpenSettingsPage();
            }
            else
            {
                TrackProgress(TrackingEventDataKey.GPS_TAP_FULL_EXPERIENCE, 1);

                _gpsChecker.RequestPermission();
            }
        }
        else
        {
            TrackProgress(TrackingEventDataKey.FINAL_STATE_SEEN, 1);

            _animator.SetTrigger("Happy");

            _devider.SetActive(false);
            _permissionButtonHolder.SetActive(false);
            _laterButtonHolder.SetActive(false);

            StartCoroutine(WaitAndContinue(3.0f));
        }
    }

    public void OnLaterButton()
    {
        // Records whether the player skipped while permission could still be asked, then leaves
        // the step.
        if (_gpsChecker.CanAskPermission)
        {
            TrackProgress(TrackingEventDataKey.GPS_SKIP_CAN_ASK_PERMISSION, 1);
        }
        else
        {
            TrackProgress(TrackingEventDataKey.GPS_SKIP_CAN_NOT_ASK_PERMISSION, 1);
        }

        NextState();
    }

    /// <summary>
    /// If permission is granted, the success sequence runs. If it is denied and can't be asked
    /// again, the main button is relabelled with the settings texts and the layout is rebuilt,
    /// because the text length changes. If it is denied but can still be asked, nothing changes.
    /// </summary>
    private void OnRefreshGps(bool canAskPermission, bool permissionGranted, bool sensorEnabled)
    {
        if (permissionGranted)
        {
            TrackProgress(TrackingEventDataKey.FINAL_STATE_SEEN, 1);

            _animator.SetTrigger("Happy");

            _devider.SetActive(false);
            _permissionButtonHolder.SetActive(false);
            _laterButtonHolder.SetActive(false);

            StartCoroutine(WaitAndContinue(3.0f));
        }
        else if (!canAskPermission && !permissionGranted)
        {
            _buttonMainText.text = Localization.Get("TUTORIAL_GPS_SETTINGS");
            _buttonSubText.text = Localization.Get("TUTORIAL_GPS_SETTINGS_SUB");

            foreach (RectTransform rectTransform in _transformsToRebuild)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }
        }
    }

    /// <summary>
    /// Hides the text holder at once, then advances after waitTime seconds of scaled time. If this
    /// object is deactivated during the wait, Unity stops the coroutine and NextState is never
    /// reached.
    /// </summary>
    private IEnumerator WaitAndContinue(float waitTime)
    {
        _textHolder.SetActive(false);

        yield return new WaitForSeconds(waitTime);

        NextState();
    }

    #endregion

    #region Events

    public void OnTextFieldHideFinished()
    {
        // Leaves the current text in place when _contentIndex is past the end of _locaKeys, for
        // example when the list is empty.
        if (_contentIndex < _locaKeys.Count)
        {
            _textReference.text = Localization.Get(_locaKeys[_contentIndex]);
        }
    }

    /// <summary>
    /// This handler and the two that follow show one fixed localization key each, instead of
    /// reading from _locaKeys.
    /// </summary>
    public void OnTextFieldHideFinishedNoOne()
    {
        _textReference.text =  Localization.Get("TUTORIAL_STEP_02_2");
    }

    public void OnTextFieldHideFinishedNoTwo()
    {
        _textReference.text = Localization.Get("TUTORIAL_STEP_02_3");
    }

    public void OnTextFieldHideFinishedGPS()
    {
        _textReference.text = Localization.Get("TUTORIAL_STEP_02_GPS_MAIN");
    }

    #endregion

    #region Functions

    private void SendCoalaRequests()
    {
        var coord = new Coordinates(Input.location.lastData.longitude, Input.location.lastData.latitude, Input.location.lastData.altitude);
        Coordinates.setWorldOrigin(coord);

        string apiKey = null;
        switch (LIVE_TCP_Connection_VS.instance.connectionMode)
        {
            case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
            case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
            case CONNECTION_MODE.TF_FL_EUROPE:
            case CONNECTION_MODE.TF_FL_SYDNEY:
                apiKey = _publicKey;
                break;
            default:
                apiKey = _devKey;
                break;
        }

        foreach (int zoom in _coalaZoom)
        {
            SendCoalaRequest(coord, zoom, apiKey);
        }
    }

    private void SendCoalaRequest(Coordinates position, int zoom, string apiKey)
    {
        List<Vector2> tileIndex = new List<Vector2>();
        position.adiacentNTiles(zoom, _bufferRadiusInTiles, tileIndex);

        foreach (Vector2I tile in tileIndex.Select(tile => new Vector2I(Mathf.RoundToInt(tile.x), Mathf.RoundToInt(tile.y))))
        {
            string url = string.Format(_coalaUrl, zoom, tile.x, tile.y, apiKey);
            Debug.LogFormat("Sending Coala Request: {0}", url);
            UnityWebRequest www = UnityWebRequest.Get(url);
            // Fire-and-forget: the response is never read, and the request is disposed once it
            // has completed.
            StartCoroutine(SendAndDispose(www));
        }
    }

    private IEnumerator SendAndDispose(UnityWebRequest www)
    {
        yield return www.Send();
        www.Dispose();
    }

    #endregion

    public override void NextState()
    {
        // Unsubscribing first means a later GPS refresh can't start another success sequence after
        // this step has been left.
        GpsChecker.OnRefresh -= OnRefreshGps;
        ChangeTutorialState();
    }
}
