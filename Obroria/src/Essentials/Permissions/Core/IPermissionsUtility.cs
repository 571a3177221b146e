/*
 * Checks and requests the status of a Xamarin.Essentials permission, where the permission type is
 * any BasePermission with a parameterless constructor.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace Obroria.Essentials.Permissions.Core
{
    public interface IPermissionsUtility
    {
        Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new();
        Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new();
    }
}
