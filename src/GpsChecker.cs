/*
 * Tracks Android coarse-location readiness: whether permission is granted, whether the system will
 * still show the request prompt, and whether location services are on. Refresh caches these and
 * passes them to the static OnRefresh callback. It runs on enable, after a permission request
 * completes, and whenever the app regains focus or resumes, so changes made in system settings are
 * picked up. RequestPermission and OpenSettingsPage let UI act on the result.
 */
using System;
using UnityEngine;

public class GpsChecker : MonoBehaviour
{
    public static Action<bool, bool, bool> OnRefresh;

    public bool PermissionGranted { get; private set; }
    public bool CanAskPermission { get; private set; }
    public bool SensorEnabled { get; private set; }

    public static bool CheckRequired
    {
        // Reads live values instead of the cached properties, and is true if either the permission
        // is missing or location is turned off.
        get { return !PermissionsManager.IsPermissionGranted(AN_Permission.ACCESS_COARSE_LOCATION) || !Input.location.isEnabledByUser; }
    }

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so results still arrive while the
        // component is disabled.
        PermissionsManager.ActionPermissionsRequestCompleted += OnPermissionRequestComplete;
    }

    private void OnDestroy()
    {
        PermissionsManager.ActionPermissionsRequestCompleted -= OnPermissionRequestComplete;
    }

    private void OnEnable()
    {
        Refresh();
    }

    public void RequestPermission()
    {
        PermissionsManager.Instance.RequestPermissions(new AN_Permission[] { AN_Permission.ACCESS_COARSE_LOCATION });
    }

    public void OpenSettingsPage()
    {
        AndroidNativeUtility.OpenSettingsPage("android.settings.APPLICATION_DETAILS_SETTINGS");
    }

    private void OnPermissionRequestComplete(AN_GrantPermissionsResult res)
    {
        Debug.Log("OnPermissionRequestComplete()" + res.RequestedPermissionsState[AN_Permission.ACCESS_COARSE_LOCATION]);
        Refresh();
    }

    private void Refresh()
    {
        CanAskPermission = PermissionsManager.ShouldShowRequestPermission(AN_Permission.ACCESS_COARSE_LOCATION);
        PermissionGranted = PermissionsManager.IsPermissionGranted(AN_Permission.ACCESS_COARSE_LOCATION);
        SensorEnabled = Input.location.isEnabledByUser;

        Debug.Log(string.Format("Refresh: CanAskPermission: {0}, PermissionGranted: {1}, SensorEnabled: {2}", CanAskPermission, PermissionGranted, SensorEnabled));
        // OnRefresh is static, so its listeners hear from every instance, with arguments in the
        // order ask, granted, enabled.
        if (OnRefresh != null)
            OnRefresh(CanAskPermission, PermissionGranted, SensorEnabled);
    }

    private void OnApplicationFocus(bool focus)
    {
        Debug.Log(string.Format("OnApplicationFocus({0})", focus));
        if (focus)
            Refresh();
    }

    private void OnApplicationPause(bool pause)
    {
        Debug.Log(string.Format("OnApplicationPause({0})", pause));
        if (!pause)
            Refresh();
    }
}
