/*
 * Reads the fan power level string from a device state and deserializes it into AirFanPowerLevel,
 * with Auto as the default. A null state passes a null string.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class ConnectedDeviceStateToAircareFanEnumConverter : IValueConverter<ConnectedDeviceState, AirFanPowerLevel>
    {
        public AirFanPowerLevel Convert(ConnectedDeviceState sourceMember, ResolutionContext context)
        {
            return EnumUtils<AirFanPowerLevel>.ConvertToEnumViaDeserializing(sourceMember?.FanPowerLevel, AirFanPowerLevel.Auto);
        }
    }
}
