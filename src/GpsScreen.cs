/*
 * Shows a GPS prompt and hides itself once location permission is granted and the sensor is on.
 * When enabled, it reads GpsChecker's current state, shows either the permission panel or the
 * sensor-error panel, and sends a tracking event for that case. It then rebuilds the listed
 * layouts so changed texts are laid out at once. While enabled, it listens to GpsChecker.OnRefresh
 * to update the same panels. The button opens the settings page when the app can no longer ask for
 * permission, and otherwise requests it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GpsScreen : MonoBehaviour {

    [SerializeField]
    private Text _text;
    [SerializeField]
    private Text _subText;
    [SerializeField]
    private GameObject _sensorErrorHolder;
    [SerializeField]
    private GameObject _permissionHolder;

    [SerializeField]
    private GpsChecker _gpsChecker;
    [SerializeField]
    private List<RectTransform> _transformsToRebuild;

    private void OnEnable() {
        // Paired with the removal in OnDisable, so the handler is attached only while the screen
        // is active.
        GpsChecker.OnRefresh += OnRefreshGps;

        if (_gpsChecker.PermissionGranted)
        {
            if (_gpsChecker.SensorEnabled)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                TrackProgress(TrackingEventDataKey.RADAR_ENTERED_GPS_SENSOR_DISABLED, 1);
                _permissionHolder.SetActive(false);
                _sensorErrorHolder.SetActive(true);
            }
        }
        else
        {
            TrackProgress(TrackingEventDataKey.RADAR_ENTERED_GP_NO_PERMISSION, 1);
            // Only the title changes to the settings wording here; the subtitle changes only in
            // OnRefreshGps.
            if (!_gpsChecker.CanAskPermission)
                _text.text = Localization.Get("TUTORIAL_GPS_SETTINGS");
            _permissionHolder.SetActive(true);
            _sensorErrorHolder.SetActive(false);
        }

        foreach (RectTransform transformToRebuild in _transformsToRebuild)
            LayoutRebuilder.ForceRebuildLayoutImmediate(transformToRebuild);
    }

    private void OnDisable() {
        GpsChecker.OnRefresh -= OnRefreshGps;
    }

    public void OnFullExperienceButton()
    {
        // When no check is required, the button simply closes the screen.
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
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends a CORE/GPS tracking event over the TS connection. It carries the player's ID and the
    /// key paired with "-".
    /// </summary>
    private void TrackProgress(TrackingEventDataKey key, int value = 0)
    {
        RPC_TS_Event progress = new RPC_TS_Event(TrackingEventType.CORE, TrackingEventSubType.GPS, RPC_LS_ClientDatabaseInit.instance.playerData.playerId,
            new[] { new RPC_Data_TS_EventData(key, "-") });
        LIVE_TCP_Connection_TS.instance.SendToTS(progress, false);
    }

    /// <summary>
    /// A granted permission either closes the screen or shows the sensor error. When asking is no
    /// longer possible, both texts switch to the settings wording and the layouts are rebuilt. A
    /// denied permission that can still be asked leaves the panels as they are.
    /// </summary>
    private void OnRefreshGps(bool canAskPermission, bool permissionGranted, bool sensorEnabled)
    {
        if (permissionGranted)
        {
            if (sensorEnabled)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                _permissionHolder.SetActive(false);
                _sensorErrorHolder.SetActive(true);
            }
        }
        else if (!canAskPermission && !permissionGranted)
        {
            _text.text = Localization.Get("TUTORIAL_GPS_SETTINGS");
            _subText.text = Localization.Get("TUTORIAL_GPS_SETTINGS_SUB");
            foreach (RectTransform transformToRebuild in _transformsToRebuild)
                LayoutRebuilder.ForceRebuildLayoutImmediate(transformToRebuild);
        }
    }
}
