/*
 * Describes the device for the shared code and tells whether the phone is on the robot's network.
 * The string properties come from the device-info plugin and the hardware model, with non-ASCII
 * characters removed. The IP checks resolve the phone's own host name to its addresses and compare
 * each one against RobotSubnet.
 */
using System;
using System.Net;
using Obroria.Utils;
using GetDroidModel;
using Plugin.DeviceInfo;

namespace Obroria.Droid.Utils
{
    public class DeviceInfo : IDeviceInfo
    {
        #region Constants

        // The robot's access-point network: the first three parts of the robot's address (the RobotBaseUrl setting).
        private static string RobotSubnet => string.Join(".", new Uri(new Interfaces.AppConfiguration().RobotBaseUrl()).Host.Split('.'), 0, 3);

        #endregion

        public string Os => "Android";
        public string OsVersion => CrossDeviceInfo.Current.Version.RemoveNonASCIICharacters();
        public string AppVersion => CrossDeviceInfo.Current.AppVersion.RemoveNonASCIICharacters();
        public string AppBuild => CrossDeviceInfo.Current.AppBuild.RemoveNonASCIICharacters();
        public string PhoneModel => DeviceHardware.GetModel().RemoveNonASCIICharacters();

        #region Public methods

        private IPAddress[] GetIps()
        {
            // Resolving this device's own host name lists its local addresses.
            return Dns.GetHostAddresses(Dns.GetHostName());
        }

        /// <summary>
        /// Returns the first local address whose text starts with RobotSubnet, or an empty string
        /// if none does. For example, with RobotSubnet a.b.c, the address a.b.c.7 is returned.
        /// </summary>
        public string GetApIpAddress()
        {
            var ips = GetIps();

            foreach (var ip in ips)
            {
                // RobotSubnet is rebuilt from configuration on every access, including each pass
                // of this loop.
                if (ip.ToString().StartsWith(RobotSubnet, StringComparison.Ordinal))
                {
                    return ip.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same match as GetApIpAddress but only reports whether a matching address
        /// exists.
        /// </summary>
        public bool HasValidRobotIp()
        {
            var ips = GetIps();

            foreach (var ip in ips)
            {
                if (ip.ToString().StartsWith(RobotSubnet, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
