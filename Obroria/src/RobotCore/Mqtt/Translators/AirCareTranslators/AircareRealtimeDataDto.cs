namespace Obroria.RobotCore.Mqtt.Translators.AirCareTranslators
{
    /// <summary>
    /// The air purifier's realtime readings, on {thing}/realtime_{stage}; the members carry the
    /// JSON keys' names.
    /// </summary>
    public class AircareRealtimeDataDto
    {
        public int? pmValue_2_5 { get; set; }

        public int? vocValue { get; set; }
    }
}
