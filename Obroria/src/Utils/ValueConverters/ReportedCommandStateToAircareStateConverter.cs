/*
 * Converts a device command into a reported command. Power is true only when PoweredOnState is
 * true.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class ReportedCommandStateToAircareStateConverter : IValueConverter<ConnectedDeviceCommand, ReportedCommand>
    {
        public ReportedCommand Convert(ConnectedDeviceCommand c, ResolutionContext context)
        {
            return new ReportedCommand
            {
                    PoweredOn = c?.PoweredOnState == true,
                    FanPowerLevel = new StringToAircareFanEnumConverter().Convert(c?.FanPowerLevel, context),
                    DisplayBrightness = new StringToDisplayStateEnumConverter().Convert(c?.DisplayBrightness, context),
            };
        }
    }
}
