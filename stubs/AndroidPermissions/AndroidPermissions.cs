// Stand-in for the Android runtime-permissions plugin: with no Android device nothing is granted,
// and every request is answered denied.
using System;
using UnityEngine;

public class AndroidPermissionCallback
{
    public Action<string> granted;
    public Action<string> denied;

    public AndroidPermissionCallback(Action<string> granted, Action<string> denied)
    {
        this.granted = granted;
        this.denied = denied;
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName)
    {
        return false;
    }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permissionName in permissionNames)
        {
            Debug.Log("AndroidPermissionsManager: no Android device, " + permissionName + " denied");
            if (callback != null && callback.denied != null)
            {
                callback.denied(permissionName);
            }
        }
    }
}
