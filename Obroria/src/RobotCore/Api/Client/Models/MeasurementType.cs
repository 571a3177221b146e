/*
 * Names the kinds of usage figures exchanged as JSON strings; the EnumMember values, not the
 * member names, set the wire text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Obroria.RobotCore.Api.Client.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MeasurementType
    {
        [EnumMember(Value = "durationMinutes")]
        DurationMinutes,
        [EnumMember(Value = "distanceFeet")]
        DistanceFeet,
        [EnumMember(Value = "cleanCount")]
        CleanCount,
        [EnumMember(Value = "rinseCount")]
        RinseCount,
        [EnumMember(Value = "averageMinutes")]
        AverageMinutes,
        /// <summary>
        /// The lowercase member name is used as it stands; only the EnumMember string
        /// "totalRunTimeInMins" reaches JSON.
        /// </summary>
        [EnumMember(Value = "totalRunTimeInMins")]
        totalRunTimeInMins,
        [EnumMember(Value = "averageAirQuality")]
        AverageAirQuality,
        [EnumMember(Value = "totalRunTimeInHoursOrDays")]
        totalRunTimeInHoursOrDays,
        [EnumMember(Value ="averageVocQuality")]
        AverageVocQuality
    }
}
