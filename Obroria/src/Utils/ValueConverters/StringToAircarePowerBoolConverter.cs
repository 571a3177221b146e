/*
 * Only the exact, case-sensitive string yes maps to true. Null and everything else give false.
 */
using AutoMapper;

namespace Obroria.Utils.ValueConverters
{
    public class StringToAircarePowerBoolConverter : IValueConverter<string, bool>
    {
        public bool Convert(string sourceMember, ResolutionContext context)
        {
            return sourceMember == "yes";
        }
    }
}
