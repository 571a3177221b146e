using System.Threading.Tasks;
using Obroria.RobotCore.Models;

namespace Obroria.RobotCore.Devices
{
    /// <summary>
    /// Sync our state with the cloud based on user interactions.
    /// </summary>
    public interface IDeviceUpdater
    {
        /// <summary>
        /// updates is typed as object, so any payload shape compiles; what is accepted is decided
        /// by the implementation.
        /// </summary>
        Task UpdateDevice(string thingName, object updates);

        /// <summary>
        /// scheduleID names the schedule being written; the same ID is passed to DeleteSchedule to
        /// remove it.
        /// </summary>
        Task<bool> UpdateSchedule(string scheduleID, string thingName, RecurringCleaning cleaning);

        Task<bool> DeleteSchedule(string scheduleID, string thingName);

        Task<bool> UpdateUserConfig(UserConfigDto userConfigDto);

        Task<bool> UpdateSettings(SettingsDto userConfigDto);
    }
}
