/*
 * Parses a realtime AirCare JSON payload into an AirCareTelemetryMessage for the thing named in
 * the topic. A null body or any parsing exception is logged and dropped as no message, without the
 * error message the full-shadow translator returns.
 */
using System;
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Mqtt.Translators.AirCareTranslators
{
    public class AirCareTelemetryTranslator : ITranslator
    {
        public Option<IMessage> Translate( IncomingMessage message )
        {
            try
            {
                var response = JsonConvert.DeserializeObject<AircareRealtimeDataDto>(message.Payload);
                StructuredLogging.StructuredLogger.Trace($"AirCareTelemetry received: {message.Payload}");

                if( response == null )
                {
                    StructuredLogging.StructuredLogger.Debug("Disregarding \"AirCareTelemetry\" message as object is null");
                    return Option<IMessage>.None;
                }

                var dto = new AirCareTelemetry{
                    PmLevel = response?.pmValue_2_5,
                    VocLevel = (VocLevel?)response?.vocValue
                };

                return new AirCareTelemetryMessage( MqttHelpers.GetThingFromTopic( message.Topic ), message.Topic, dto );
            }
            catch (Exception ex)
            {
                StructuredLogging.StructuredLogger.Error($"Error decoding shadow: {ex}");
                return Option<IMessage>.None;
            }
        }
    }
}
