/*
 * Models a connected air-care device: connection and MQTT flags, current power, brightness and fan
 * settings, and the last reported command. ProductType is looked up from the model number on each
 * read. Static helpers convert fan levels to display text, and to integers 0–6 and back.
 * AirCareTelemetry holds two optional readings, and InvalidModelNumberException signals a model
 * number the product service doesn't recognize.
 */
using Obroria.Internationalization;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Products;
using System;

namespace Obroria.RobotCore.Models
{
    public class AirCareConnectedDevice
    {
        public string ThingName { get; set; }
        public string Name { get; set; }
        public bool IsRegistered { get; set; }
        public string ModelNumber { get; set; }
        public string BaseModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public bool IsConnected { get; set; }
        public bool IsSubscribedToMqtt { get; set; }
        public string ErrorCode { get; set; }
        public string FirmwareWifiVersion { get; set; }

        /// <summary>
        /// Computed on every read, so reading it on a device with an unrecognized model number
        /// throws InvalidModelNumberException.
        /// </summary>
        public ProductType ProductType { get { return GetProductType(ModelNumber); } }

        public bool ConnectingToMqtt { get; set; }

        public bool PoweredOn { get; set; }
        public DisplayIntensity DisplayBrightness { get; set; }
        public AirFanPowerLevel FanPowerLevel { get; set; }

        public static ProductType GetProductType(string modelNumber)
        {
            // A null or empty model number gives null instead of throwing; only a non-empty number
            // with no match throws.
            if (string.IsNullOrEmpty(modelNumber)) return null;

            var productType = ProductService.StaticProductService.GetProductType(modelNumber);

            if (productType != null)
            {
                return productType;
            }
            else
            {
                // Do not check unknown devices
                 throw new InvalidModelNumberException();
            }
        }

        public ReportedCommand ReportedCommandState { get; set; }

        public bool HasError()
        {
            // An error counts only while connected, and ErrorCode is upper-cased before it is
            // compared with DeviceError.NoErrorCode.
            return !string.IsNullOrEmpty(ErrorCode) && ErrorCode.ToUpper() != DeviceError.NoErrorCode && IsConnected;
        }

        public static string FanPowerLevelToString(AirFanPowerLevel fanPowerLevel, IStringProvider stringProvider)
        {
            switch(fanPowerLevel)
            {
                case AirFanPowerLevel.Auto:
                    return stringProvider.GetString("auto_label");
                case AirFanPowerLevel.Level_One:
                    return "1";
                case AirFanPowerLevel.Level_Two:
                    return "2";
                case AirFanPowerLevel.Level_Three:
                    return "3";
                case AirFanPowerLevel.Level_Four:
                    return "4";
                case AirFanPowerLevel.Level_Five:
                    return "5";
                case AirFanPowerLevel.Level_Six:
                    return "6";
            }

            // Any value not listed above gives an empty string.
            return string.Empty;
        }

		/// <summary>
		/// Auto maps to 0, the same value returned for any unlisted level, so 0 alone can't tell
		/// them apart.
		/// </summary>
		public static int FanPowerLevelToInt(AirFanPowerLevel fanPowerLevel)
		{
			switch (fanPowerLevel)
			{
				case AirFanPowerLevel.Auto:
					return 0;
				case AirFanPowerLevel.Level_One:
					return 1;
				case AirFanPowerLevel.Level_Two:
					return 2;
				case AirFanPowerLevel.Level_Three:
					return 3;
				case AirFanPowerLevel.Level_Four:
					return 4;
				case AirFanPowerLevel.Level_Five:
					return 5;
				case AirFanPowerLevel.Level_Six:
					return 6;
			}

			return 0;
		}

		/// <summary>
		/// Reverses FanPowerLevelToInt for 0 to 6; anything else, for example 7 or -1, falls back
		/// to Auto.
		/// </summary>
		public static AirFanPowerLevel IntToFanPowerLevel(int fanPower)
		{
			switch (fanPower)
			{
				case 0:
					return AirFanPowerLevel.Auto;
				case 1:
					return AirFanPowerLevel.Level_One;
				case 2:
					return AirFanPowerLevel.Level_Two;
				case 3:
					return AirFanPowerLevel.Level_Three;
				case 4:
					return AirFanPowerLevel.Level_Four;
				case 5:
					return AirFanPowerLevel.Level_Five;
				case 6:
					return AirFanPowerLevel.Level_Six;
			}

			return AirFanPowerLevel.Auto;
		}
    }

    /// <summary>
    /// Both readings are nullable, so either may be missing.
    /// </summary>
    public class AirCareTelemetry
    {
        public int? PmLevel;
        public VocLevel? VocLevel;
    }

    public class InvalidModelNumberException : Exception
    {
        public InvalidModelNumberException() : base("Invalid Model Type") { }
    }
}
