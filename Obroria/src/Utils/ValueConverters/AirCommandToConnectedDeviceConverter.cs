/*
 * Maps an air-care command into a device state for AutoMapper. Power becomes the strings yes or
 * no, with anything but true giving no. Display mode and fan speed are copied across, and each
 * becomes null when its parent object is missing.
 */
using AutoMapper;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;

namespace Obroria.Utils.ValueConverters
{
    public class AirCommandToConnectedDeviceConverter : ITypeConverter<AirCareCommand, ConnectedDeviceState>
    {
        public ConnectedDeviceState Convert(AirCareCommand source, ConnectedDeviceState destination, ResolutionContext context)
        {
            return new ConnectedDeviceState
            {
                    PoweredOnState = source.PowerOnUnit == true ? "yes" : "no",
                    DisplayBrightness = source.Display?.DisplayMode,
                    FanPowerLevel = source.Mode?.FanSpeedSetting
            };
        }
    }
}
