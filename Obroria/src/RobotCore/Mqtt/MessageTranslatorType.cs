/*
 * Names the kinds of translator for incoming messages, covering air-care, robot, multisurface,
 * mapping, command response and shadow translators, with Unknown listed last.
 */
namespace Obroria.RobotCore.Mqtt
{
    public enum MessageTranslatorType
    {
        AircareGetAcceptedTranslator,
        AircareUpdatedAcceptedTranslator,
        AircareUpdateRejectedTranslator,
        AircareTelemetryTranslator,
        RobotTopicTranslator,
        MappingTranslator,
        CommandResponseTranslator,
        X7MultisurfaceGetAcceptedTranslator,
        X7MultisurfaceUpdateAcceptedTranslator,
        CW3MultisurfaceShadowTranslator,
        ShadowDocumentsTranslator,
        RobotFullShadowTranslator,
        RobotAcceptedShadowTranslator,
        Unknown
    }
}
