/*
 * Maps a bool to the device's power strings: true gives yes, false gives no.
 */
using AutoMapper;

namespace Obroria.Utils.ValueConverters
{
    public class AircarePowerBoolToStringConverter : IValueConverter<bool, string>
    {
        public string Convert(bool sourceMember, ResolutionContext context)
        {
            return sourceMember ? "yes" : "no";
        }
    }
}
