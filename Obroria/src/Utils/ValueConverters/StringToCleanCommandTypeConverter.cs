/*
 * AutoMapper member converter that maps a command-history string to
 * RobotCommandHistory.CleanCommandType, through EnumUtils.ConvertToEnum with Unknown as the value
 * to fall back on.
 */
using AutoMapper;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Utils.ValueConverters
{
    public class StringToCleanCommandTypeConverter : IValueConverter<string, RobotCommandHistory.CleanCommandType>
    {
        public RobotCommandHistory.CleanCommandType Convert(string sourceMember, ResolutionContext context)
        {
            // Unknown is the fallback for unrecognised or missing text.
            return EnumUtils<RobotCommandHistory.CleanCommandType>.ConvertToEnum(sourceMember, RobotCommandHistory.CleanCommandType.Unknown);
        }
    }
}
