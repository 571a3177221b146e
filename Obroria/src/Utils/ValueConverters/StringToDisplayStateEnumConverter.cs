/*
 * Deserializes a display brightness string into DisplayIntensity. Auto is passed as the default
 * for null or unparseable input.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class StringToDisplayStateEnumConverter : IValueConverter<string, DisplayIntensity>
    {
        public DisplayIntensity Convert(string sourceMember, ResolutionContext context)
        {
            return EnumUtils<DisplayIntensity>.ConvertToEnumViaDeserializing(sourceMember, DisplayIntensity.Auto);
        }
    }
}
