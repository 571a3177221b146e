/*
 * Checks the when-in-use location permission and asks for it only when needed, going through the
 * injected permissions utility so the platform calls can be replaced.
 */
using System.Threading.Tasks;
using Obroria.Essentials.Permissions.Core;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace Obroria.Essentials.Permissions.Location
{
    public class LocationPermissionService : ILocationPermissionService
    {
        private readonly IPermissionsUtility _permissions;

        public LocationPermissionService(IPermissionsUtility permissions)
        {
            _permissions = permissions;
        }

        public async Task<PermissionStatus> CheckLocationWhenInUseStatus()
        {
            return await _permissions.CheckStatusAsync<LocationWhenInUse>();
        }

        public async Task<PermissionStatus> RequestLocationWhenInUseStatus()
        {
            return await _permissions.RequestAsync<LocationWhenInUse>();
        }

        public async Task<PermissionStatus> CheckAndRequestLocationWhenInUseStatus()
        {
            var status = await CheckLocationWhenInUseStatus();
            // Check if it's accessible (in permission case)
            if (status == PermissionStatus.Granted)
                return status;
            // Denied on iOS is returned unchanged; Denied on other platforms, and any status other
            // than Granted, falls through to a request whose result is returned.
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // not recoverable on iOS
                return status;
            }

            status = await RequestLocationWhenInUseStatus();
            return status;

        }
    }
}
