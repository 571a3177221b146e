/*
 * Holds a robot's Wi-Fi credentials and identity for pairing: its SSID, password, serial and model
 * numbers and product type, all set together by the constructor.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models.Things;
using System.Collections.Generic;

namespace Obroria.RobotCore.Pairing
{
    public class DurableWifiConnectionInfo
    {
        public string Ssid;

        public string WifiPassword;

        public string SerialNumber;

        public string ModelNumber;

        public ProductType ProductType;

        /// <summary>
        /// The constructor does not set this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<ThingFirmwareUpdate> FirmwareUpdates;

        public DurableWifiConnectionInfo(string ssid, string wifiPassword, string serialNumber, string modelNumber, ProductType productType)
        {
            Ssid = ssid;
            WifiPassword = wifiPassword;
            SerialNumber = serialNumber;
            ModelNumber = modelNumber;
            ProductType = productType;
        }
    }
}
