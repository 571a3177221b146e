/*
 * Defines an asynchronous call that returns the purchase locations as a string array.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.Devices
{
    public interface IPurchaseLocationsService
    {
        Task<string[]> GetAvailablePurachaseLocations();
    }
}
