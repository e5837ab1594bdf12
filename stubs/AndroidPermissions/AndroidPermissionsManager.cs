// Stand-in for the Android runtime-permission plug-in (AndroidPermissionsManager, AndroidPermissionCallback): this machine has no Android permissions, so nothing is withheld.
using System;

public class AndroidPermissionCallback
{
    internal readonly Action<string> onGranted;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback, Action<string> onDeniedAndDontAskAgainCallback)
    {
        // Nothing is ever denied here, so only the granted callback is kept.
        onGranted = onGrantedCallback;
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName)
    {
        return true;
    }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            if (callback.onGranted != null) callback.onGranted(permission);
        }
    }
}
