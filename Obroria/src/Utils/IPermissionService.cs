/*
 * Camera permission contract: read the current state or a yes/no answer, request the permission,
 * open the app's settings, and get CameraPermissionChanged events carrying a bool.
 */
using System;

namespace Obroria.Utils
{
    public interface IPermissionService
    {
        event EventHandler<bool> CameraPermissionChanged;
        CameraPermissionState CurrentCameraPermissionState();
        bool HasCameraPermission();
        void PushToAppPermissionSettings();
        void RequestCameraPermission();
    }

    public enum CameraPermissionState
    {
        Unknown,
        NotDetermined,
        Authorized,
        Denied,
        Neverask
    }
}
