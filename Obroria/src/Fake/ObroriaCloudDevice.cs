/*
 * Device record for the fake cloud that copies its constructor arguments onto ConnectedDevice
 * properties. The serial number is stored as ThingName, which the team endpoint returns as
 * thingName.
 */
using System.Collections.Generic;
using Obroria.RobotCore.Models;

namespace Obroria.Fake
{
    public class ObroriaCloudDevice : ConnectedDevice
    {
        /// <summary>
        /// cleanTime and nextScheduledClean are both plain strings, passed in that order. Swapping
        /// them at a call site compiles without error, so callers must keep the order by position;
        /// ObroriaCloud passes them both ways around, matching this order in each case.
        /// </summary>
        public ObroriaCloudDevice(
            string serialNumber,
            string name,
            bool isRegistered,
            string modelNumber,
            OperationStatusType operationMode,
            FanSpeedType fanSpeed,
            int cleanDuration,
            Dictionary<string, RecurringCleaning> cleanings,
            bool returnToDock,
            CleanPatternType cleanPattern,
            string cleanTime,
            string nextScheduledClean,
            BatteryState batteryStatus,
            int batteryLevel,
            DeviceServiceRecord serviceRequired
        )
        {
            ThingName = serialNumber;
            Name = name;
            IsRegistered = isRegistered;
            ModelNumber = modelNumber;
            OperationMode = operationMode;
            FanSpeed = fanSpeed;
            CleanDuration = cleanDuration;
            Cleanings = cleanings;
            CleanTime = cleanTime;
            NextScheduledClean = nextScheduledClean;
            ReturnToDock = returnToDock;
            CleanPattern = cleanPattern;
            BatteryStatus = batteryStatus;
            BatteryLevel = batteryLevel;
            ServiceRequired = serviceRequired;
        }
    }
}
