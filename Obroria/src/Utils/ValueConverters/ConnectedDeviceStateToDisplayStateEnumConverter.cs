/*
 * Reads the display brightness string from a device state and deserializes it into
 * DisplayIntensity, with Auto as the default. A null state passes a null string.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class ConnectedDeviceStateToDisplayStateEnumConverter : IValueConverter<ConnectedDeviceState, DisplayIntensity>
    {
        public DisplayIntensity Convert(ConnectedDeviceState sourceMember, ResolutionContext context)
        {
            return EnumUtils<DisplayIntensity>.ConvertToEnumViaDeserializing(sourceMember?.DisplayBrightness, DisplayIntensity.Auto);
        }
    }
}
