/*
 * Part of a contract for remote calls on things: renaming, setting the time zone, listing the
 * user's things, latest firmware versions per thing name, available firmware updates for a device,
 * and consumable usage.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Models.Things;

namespace Obroria.RobotCore.Devices
{
    public partial interface IThingsApiRepository
    {
        Task<bool> UpdateFriendlyName(string thingName, string newName);

        Task<bool> UpdateTimeZone(string thingName, string timezone);

        Task<List<ThingDetails>> GetThingsForUser();

        Task<Dictionary<string, string>> GetLatestFirmwareVersions(IEnumerable<string> thingNames);

        Task<List<ThingFirmwareUpdate>> GetFirmwareUpdates(Models.ConnectedDevice device);

        Task<UsageForConsumable> GetDeviceUsage(string thingName);
    }
}
