/*
 * Turns an air fan power level into the text Newtonsoft produces for it, with double quotes
 * removed. If serialization throws, it logs the value and the exception and returns an empty
 * string.
 */
using System;
using AutoMapper;
using Obroria.RobotCore.Models;
using Newtonsoft.Json;
using StructuredLogging;
using static StructuredLogging.StructuredLog;

namespace Obroria.Utils.ValueConverters
{
    public class AirFanPowerLevelToStringConverter : ITypeConverter<AirFanPowerLevel, string>
    {
        public string Convert(AirFanPowerLevel source, string destination, ResolutionContext context)
        {
            string response = string.Empty;

            try
            {
                // If the enum serializes as a JSON string such as "Auto", removing the quotes
                // leaves Auto. A numeric serialization such as 2 comes through as "2".
                response = JsonConvert.SerializeObject(source)?.Replace("\"", string.Empty);
            }
            catch (Exception e)
            {
                StructuredLogger.Error(
                    $"Unable to convert fan power level to string: {source}, error: {e}",
                    SLogProductFamily.Unknown,
                    SLogSubComponent.Unknown,
                    SLogCode.Unknown
                );
            }

            // Stays string.Empty when serialization failed.
            return response;
        }
    }
}
