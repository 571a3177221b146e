/*
 * Works out the camera permission for the current activity and requests it, telling apart an
 * ordinary denial from a "don't ask again" denial. Android shows the second kind only indirectly:
 * the rationale flag turns from true to false while the permission stays denied. For that reason
 * the ShouldShowRationale setter remembers whether the flag was ever true, and a shared Settings
 * flag holds the never-ask mark. CurrentCameraPermissionState drives all of this, and
 * HasCameraPermission wraps it. PushToAppPermissionSettings is the way out once asking is no
 * longer possible.
 */
using System;
using Android;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Obroria.Ui.Modals;
using Obroria.Utils;

namespace Obroria.Droid.Interfaces
{
    public class PermissionService : IPermissionService
    {
        #region Constants
        /// <summary>
        /// Request code sent with the camera request; the activity's permission-result callback
        /// gets it back so it can match the answer.
        /// </summary>
        public const int REQUEST_CAMERA_PERMISSION = 1;
        #endregion

        #region Member variables
        private readonly IModalPresenter _modalPresenter;
        public event EventHandler<bool> CameraPermissionChanged;
        /// <summary>
        /// Becomes true the first time ShouldShowRationale is assigned while its old value is true,
        /// and is never cleared afterwards.
        /// </summary>
        bool _wasShouldShowSet;
        bool _shouldShowRationale;
        #endregion

        #region Public methods
        public PermissionService(IModalPresenter modalPresenter)
        {
            _modalPresenter = modalPresenter;
        }

        public bool ShouldShowRationale
        {
            get { return _shouldShowRationale; }
            private set
            {
                // This tests the old value, so the mark lands one check late. Trace: a check with
                // rationale true leaves the mark unset, and the next check with rationale false
                // sets it.
                if(_shouldShowRationale)
                {
                    _wasShouldShowSet = true;
                }
                _shouldShowRationale = value;
            }
        }

        public CameraPermissionState CurrentCameraPermissionState()
        {
            string permission = Manifest.Permission.Camera;

            ShouldShowRationale = ActivityCompat.ShouldShowRequestPermissionRationale(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, permission);

            Permission cameraPermission = ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.Camera);

            // Denied while a rationale is still shown means the user refused without choosing
            // never-ask, so the app may ask again.
            if (ShouldShowRationale && cameraPermission == Permission.Denied)
            {
                return CameraPermissionState.Unknown;
            }
            else if (cameraPermission == Permission.Granted)
            {
                // A grant clears any stored never-ask mark.
                RemoveNeverShowCameraPermissionProperty();
                return CameraPermissionState.Authorized;
            }
            else if((_wasShouldShowSet && !_shouldShowRationale && cameraPermission == Permission.Denied)
                    || IsCameraDontAskSet())
            {
                // Reached when the permission is denied and the rationale was true earlier but is
                // false now, or when the mark is already stored. The mark is written again and
                // Neverask is returned.
                SetNeverShowCameraPermission();
                return CameraPermissionState.Neverask;
            }

            // Other denials end here, e.g. before the first request, when no rationale has been
            // seen yet.
            return CameraPermissionState.Unknown;
        }

        public bool HasCameraPermission()
        {
            return CurrentCameraPermissionState() == CameraPermissionState.Authorized;
        }

        public void PushToAppPermissionSettings()
        {
            // Opens this app's system details screen, where the user can still grant the camera
            // after a never-ask denial.
            var uri = Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName);
            var intent = new Android.Content.Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, uri);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        public void RequestCameraPermission()
        {
            ActivityCompat.RequestPermissions(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, new String[] { Manifest.Permission.Camera }, REQUEST_CAMERA_PERMISSION);
        }

        public void SetNeverShowCameraPermission()
        {
            Settings.IsNeverShowCameraPermissionSet = true;
        }

        public void RemoveNeverShowCameraPermissionProperty()
        {
            Settings.IsNeverShowCameraPermissionSet = false;
        }
        #endregion

        #region Private methods
        bool IsCameraDontAskSet()
        {
            if (Settings.IsNeverShowCameraPermissionSet)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
