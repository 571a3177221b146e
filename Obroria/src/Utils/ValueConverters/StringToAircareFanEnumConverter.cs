/*
 * Deserializes a fan power level string into AirFanPowerLevel. Auto is passed as the default for
 * null or unparseable input.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class StringToAircareFanEnumConverter : IValueConverter<string, AirFanPowerLevel>
    {
        public AirFanPowerLevel Convert(string sourceMember, ResolutionContext context)
        {
            return EnumUtils<AirFanPowerLevel>.ConvertToEnumViaDeserializing(sourceMember, AirFanPowerLevel.Auto);
        }
    }
}
