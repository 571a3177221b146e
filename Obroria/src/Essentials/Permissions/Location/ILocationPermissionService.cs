/*
 * Checks, requests, or checks then requests the location-when-in-use permission, each returning a
 * PermissionStatus.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Obroria.Essentials.Permissions.Location
{
    public interface ILocationPermissionService
    {
        Task<PermissionStatus> CheckLocationWhenInUseStatus();

        Task<PermissionStatus> RequestLocationWhenInUseStatus();

        Task<PermissionStatus> CheckAndRequestLocationWhenInUseStatus();
    }
}
