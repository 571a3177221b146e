/*
 * Forwards generic permission checks and requests to Xamarin.Essentials; both methods are explicit
 * interface implementations, so callers reach them only through an IPermissionsUtility reference.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Obroria.Essentials.Permissions.Core
{
    public class PermissionsUtility : IPermissionsUtility
    {
        async Task<PermissionStatus> IPermissionsUtility.CheckStatusAsync<TPermission>()
        {
            return await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();
        }

        async Task<PermissionStatus> IPermissionsUtility.RequestAsync<TPermission>()
        {
            return await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
        }
    }
}
