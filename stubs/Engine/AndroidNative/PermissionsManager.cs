// Stand-in for the Android native plugin's runtime permissions: nothing is granted on a fresh install, what is requested is granted,
// and a grant is kept (in PlayerPrefs, the stand-in device's app data) across starts.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AN_Permission { ACCESS_COARSE_LOCATION }

public enum AN_PermissionState { GRANTED, DENIED }

public class AN_GrantPermissionsResult
{
    public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState { get; } = new Dictionary<AN_Permission, AN_PermissionState>();
}

public class PermissionsManager
{
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted = delegate { };

    public static PermissionsManager Instance { get; } = new PermissionsManager();

    public static bool IsPermissionGranted(AN_Permission permission) => PlayerPrefs.GetInt("AN_Permission." + permission, 0) == 1;

    /// <summary>The system asks the user as long as the permission is not granted.</summary>
    public static bool ShouldShowRequestPermission(AN_Permission permission) => !IsPermissionGranted(permission);

    /// <summary>The user grants every permission asked for.</summary>
    public void RequestPermissions(AN_Permission[] permissions)
    {
        var result = new AN_GrantPermissionsResult();
        foreach (var permission in permissions)
        {
            PlayerPrefs.SetInt("AN_Permission." + permission, 1);
            result.RequestedPermissionsState[permission] = AN_PermissionState.GRANTED;
        }
        ActionPermissionsRequestCompleted(result);
    }
}

public static class AndroidNativeUtility
{
    public static void OpenSettingsPage(string action) => Debug.Log("AndroidNativeUtility: open settings page " + action);
}
