/*
 * True only when the state's PoweredOnState is exactly yes. A null state or any other string gives
 * false.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class ConnectedDeviceStateToAircarePowerBoolConverter : IValueConverter<ConnectedDeviceState, bool>
    {
        public bool Convert(ConnectedDeviceState sourceMember, ResolutionContext context)
        {
            return sourceMember?.PoweredOnState == "yes";
        }
    }
}
