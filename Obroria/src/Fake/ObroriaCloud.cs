/*
 * In-memory store of users keyed by email and devices keyed by serial number, which the fake HTTP
 * handlers read and update. Users receive tokens at login through UpdateUserAccessToken and are
 * later found by access or refresh token. Devices are created by AddDevice with state chosen
 * through PickRandom, replaced whole by UpdateConnectedDevice, and linked to users by serial.
 * Lookups that index by email or serial throw when the key is absent, while the Find methods
 * return null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Extensions;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Redux;
using Newtonsoft.Json;

namespace Obroria.Fake
{
    public class ObroriaCloud
    {
        private Dictionary<string, ObroriaCloudUser> Users { get; }
        private Dictionary<string, ObroriaCloudDevice> Devices { get; }
        private List<string> _operationModes = OperationMode.AllModes;
        private List<int> _cleanDurations = new List<int> { 30, 60, 90, 120 };
        private List<CleanPatternType> _cleanPatterns = new List<CleanPatternType> { CleanPatternType.Auto, CleanPatternType.Spot };
        private List<string> _batteryStatuses = new List<string> { "Full", "Empty", "Okay" };
        private List<ServiceStatusType> _serviceStatuses = new List<ServiceStatusType>
            {ServiceStatusType.Fix, ServiceStatusType.Ok, ServiceStatusType.Soon};
        private List<string> _cleanModes = new List<string> { "Deep Clean", "Quiet", "Regular" };

        public ObroriaCloud()
        {
            Users = new Dictionary<string, ObroriaCloudUser>();
            Devices = new Dictionary<string, ObroriaCloudDevice>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the email is already present; a new user
        /// starts with no auth.
        /// </summary>
        public void AddUser(string email, string password)
        {
            Users.Add(email, new ObroriaCloudUser(email, password, Option<ObroriaCloudAuth>.None));
        }

        /// <summary>
        /// Adding a serial twice throws ArgumentException. Registration and return-to-dock start as
        /// true and the model number is a new GUID. Status, fan speed, duration, pattern, battery
        /// state and service statuses are chosen with PickRandom from enum values or the lists
        /// above.
        /// </summary>
        public void AddDevice(string serialNumber, string name)
        {
            Devices.Add(serialNumber,
                new ObroriaCloudDevice(
                    serialNumber,
                    name,
                    true,
                    Guid.NewGuid().ToString(),
                    Enum.GetValues(typeof(OperationStatusType)).Cast<OperationStatusType>().ToList().PickRandom(),
                    Enum.GetValues(typeof(FanSpeedType)).Cast<FanSpeedType>().ToList().PickRandom(),
                    _cleanDurations.PickRandom(),
                    new Dictionary<string, RecurringCleaning>(),
                    true,
                    (CleanPatternType) Enum.Parse(typeof(CleanPatternType), _cleanPatterns.PickRandom().ToString()),
                    DateTime.Now.AddHours(-new Random().Next(24)).ToString(),
                    DateTime.Now.AddHours(new Random().Next(24)).ToString(),
                    Enum.GetValues(typeof(BatteryState)).Cast<BatteryState>().ToList().PickRandom(),
                    new Random().Next(100),
                    new DeviceServiceRecord()
                    {
                        BrushStatus = _serviceStatuses.PickRandom(),
                        FilterStatus = _serviceStatuses.PickRandom(),
                        WheelLeftStatus = _serviceStatuses.PickRandom(),
                        WheelRightStatus = _serviceStatuses.PickRandom(),
                        VacStatus = _serviceStatuses.PickRandom()
                    }
                )
            );
        }

        /// <summary>
        /// Writes the email and every registered email to the console, then requires an exact
        /// ordinal match with the stored password. An unknown email returns false without throwing.
        /// </summary>
        public bool VerifyUserPassword(string email, string password)
        {
            Console.WriteLine("Looking for matching email/password for: " + email);
            Console.WriteLine("Current users: " + string.Join(", ", Users.Keys));
            return Users.ContainsKey(email) && Users[email].Password.Equals(password);
        }

        /// <summary>
        /// An unknown email is silently ignored. Otherwise the whole auth is replaced, so the
        /// previous access and refresh tokens stop matching.
        /// </summary>
        public void UpdateUserAccessToken(string email, string accessToken, string refreshToken, string idToken, DateTime expiresAt)
        {
            if (!Users.ContainsKey(email))
            {
                return;
            }
            Users[email].Auth = new ObroriaCloudAuth(accessToken, refreshToken, idToken, expiresAt);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown email.
        /// </summary>
        public Option<ObroriaCloudAuth> ObroriaAuthForUser(string email)
        {
            return Users[email].Auth;
        }

        public ObroriaCloudUser FindUserByRefreshToken(string refreshToken)
        {
            Console.WriteLine("Looking for refresh token");
            Console.WriteLine("Current users: " + string.Join(", ", Users.Keys));
            // Returns the first user whose stored refresh token equals the argument, or null;
            // users who never logged in are skipped.
            return Users.Values.FirstOrDefault(user => user.Auth.IsSome && user.Auth.Value.RefreshToken == refreshToken);
        }

        public ObroriaCloudUser FindUserByAccessToken(string accessToken)
        {
            // A null token returns null before any scan. Matching compares only the token text;
            // ExpiresAt is not consulted.
            if (accessToken == null) { return null; }
            return Users.Values.FirstOrDefault(user => user.Auth.IsSome && user.Auth.Value.AccessToken == accessToken);
        }

        /// <summary>
        /// Throws for an unknown email. The serial is not checked against Devices and can be added
        /// more than once.
        /// </summary>
        public void AssociatedDeviceWithUser(string email, string serialNumber)
        {
            var user = Users[email];
            user.DeviceSerialNumbers.Add(serialNumber);
        }

        /// <summary>
        /// The result is lazy, so it reflects Devices at the time it is enumerated. Serials with no
        /// device are skipped, and a serial listed twice yields its device twice.
        /// </summary>
        public IEnumerable<ObroriaCloudDevice> DevicesForUser(ObroriaCloudUser user)
        {
            return user.DeviceSerialNumbers
                .Where(serialNumber => Devices.ContainsKey(serialNumber))
                .Select(serialNumber => Devices[serialNumber]);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown serial.
        /// </summary>
        public ObroriaCloudDevice GetDevice(string serialNumber)
        {
            return Devices[serialNumber];
        }

        /// <summary>
        /// Creates a GUID password, stores it on the user and embeds it with the email in a fixed
        /// local wss URL; each call replaces the previous password.
        /// </summary>
        public string UpdateMqttConnectionUrl(ObroriaCloudUser user)
        {
            var password = Guid.NewGuid().ToString();
            var result = $"wss://127.0.0.1:9000?password={password}&email={user.Email}";
            user.MqttConnectionPassword = password;
            return result;
        }

        /// <summary>
        /// Throws for an unknown email, and is null until UpdateMqttConnectionUrl has run for that
        /// user.
        /// </summary>
        public string GetCurrentMqttConnectionPassword(string email)
        {
            return Users[email].MqttConnectionPassword;
        }

        /// <summary>
        /// Adds or replaces the device under serialNumber with a new object built from the
        /// arguments. The four enum strings go through Enum.Parse, which is case-sensitive here and
        /// throws ArgumentException on an unknown name before the dictionary is touched.
        /// </summary>
        public void UpdateConnectedDevice(
            string serialNumber,
            string name,
            bool isRegistered,
            string modelNumber,
            string operationMode,
            string fanSpeed,
            int cleanDuration,
            Dictionary<string, RecurringCleaning> cleanings,
            bool returnToDock,
            string cleanPattern,
            string nextScheduledClean,
            string cleanTime,
            string batteryStatus,
            int batteryLevel,
            DeviceServiceRecord serviceRequired)
        {

            Devices[serialNumber] = new ObroriaCloudDevice(
                serialNumber,
                name,
                isRegistered,
                modelNumber,
                (OperationStatusType) Enum.Parse(typeof(OperationStatusType), operationMode),
                (FanSpeedType) Enum.Parse(typeof(FanSpeedType), fanSpeed),
                cleanDuration,
                cleanings,
                returnToDock,
                (CleanPatternType) Enum.Parse(typeof(CleanPatternType), cleanPattern),
                cleanTime,
                nextScheduledClean,
                (BatteryState) Enum.Parse(typeof(BatteryState), batteryStatus),
                batteryLevel,
                serviceRequired
            );
        }
    }
}
