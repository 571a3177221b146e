/*
 * Declares the asynchronous remote operations on things: renaming them, setting their time zone,
 * listing the user's things, and fetching latest firmware versions, available firmware updates and
 * consumable usage.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;

namespace Obroria.RobotCore.Devices
{
    public partial interface IThingsApiRepository
    {
        Task<bool> UpdateFriendlyName(string thingName, string newName);

        Task<bool> UpdateTimeZone(string thingName, string timezone);


        Task<List<ThingDetails>> GetThingsForUser();

        Task<Dictionary<string, string>> GetLatestFirmwareVersions(IEnumerable<string> thingNames);

        Task<List<ThingFirmwareUpdate>> GetFirmwareUpdates(ConnectedDevice device);

        Task<UsageForConsumable> GetDeviceUsage(string thingName);


    }
}
