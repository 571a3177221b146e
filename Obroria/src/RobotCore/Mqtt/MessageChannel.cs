/*
 * Turns the raw MQTT message stream into typed streams of device messages. Each public observable
 * filters incoming messages by topic and asks TranslatorFor for a translator, which is chosen from
 * the topic and from the product type registered for the thing named in that topic. It then
 * translates, drops empty results and keeps only one message class. RegisterProductType must run
 * for a thing before its messages arrive, because until then TranslatorFor finds no entry for it.
 * The product-type map is the only state the streams share, and a new translator is built for
 * every message.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Obroria.Mqtt;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Mapping;
using Obroria.RobotCore.Mqtt.Translators;
using Obroria.RobotCore.Mqtt.Translators.AirCareTranslators;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.RobotCore.Mqtt.Translators.MultisurfaceTranslators;
using Obroria.RobotCore.Mqtt.Translators.RobotTranslators;
using Obroria.Redux;
using Obroria.RobotCore.Models.Context;
using StructuredLogging;

namespace Obroria.RobotCore.Mqtt
{
    public class MessageChannel : IMessageChannel
    {
        private readonly IObroriaMqttMessageReceiver _messageReceiver;
        private readonly IMappingService _mappingService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Product type per thing name. RegisterProductType writes it, with the last registration
        /// winning, and TranslatorFor reads it on every message.
        /// </summary>
        Dictionary<string, ProductType> productTypeDictionary;

        public MessageChannel(IObroriaMqttMessageReceiver messageReceiver, IMappingService mappingService, IAnalyticsService analyticsService)
        {
            _messageReceiver = messageReceiver;
            _mappingService = mappingService;
            _analyticsService = analyticsService;
            productTypeDictionary = new Dictionary<string, ProductType>();
        }

        /// <summary>
        /// Carries both get-accepted and update-accepted shadow messages. The final OfType keeps
        /// only those a translator turned into UpdateDeviceMessage, so update-accepted messages
        /// translated into another class are left to DeviceDeltaObservable. The null-conditional
        /// Translate call yields a nullable Option, so the next Where discards both messages with
        /// no translator result and translations that returned None. Because this is an
        /// expression-bodied property, every access builds a new pipeline, and each subscriber runs
        /// its own translation of every message.
        /// </summary>
        public IObservable<UpdateDeviceMessage> DeviceUpdatesObservable =>
            _messageReceiver.IncomingMessageObservable
                .Where(message => (MqttHelpers.IsShadowGetAcceptedTopic(message.Topic) || MqttHelpers.IsShadowUpdateAcceptedTopic(message.Topic)))
                .Select(message => TranslatorFor(message.Topic).Value?.Translate(message))
                .Where(translatedMessage => translatedMessage.HasValue && translatedMessage.Value.IsSome)
                .Select(translatedMessage => (IMessage)(translatedMessage.HasValue ? translatedMessage.Value.Value : null))
                .OfType<UpdateDeviceMessage>();

        /// <summary>
        /// Sees only update-accepted topics, the same messages DeviceUpdatesObservable sees. Which
        /// stream emits a given message depends only on whether the chosen translator produced a
        /// DeviceDeltaMessage.
        /// </summary>
        public IObservable<DeviceDeltaMessage> DeviceDeltaObservable =>
            _messageReceiver.IncomingMessageObservable
                .Where(message => (MqttHelpers.IsShadowUpdateAcceptedTopic(message.Topic)))
                .Select(message => TranslatorFor(message.Topic).Value?.Translate(message))
                .Where(translatedMessage => translatedMessage.HasValue && translatedMessage.Value.IsSome)
                .Select(translatedMessage => (IMessage)(translatedMessage.HasValue ? translatedMessage.Value.Value : null))
                .OfType<DeviceDeltaMessage>();

        /// <summary>
        /// Realtime topics look like abc/realtime_dev. Only air purifiers map them to a translator,
        /// so realtime messages from things of other families are dropped here.
        /// </summary>
        public IObservable<AirCareTelemetryMessage> AirCareTelemetryObservable =>
            _messageReceiver.IncomingMessageObservable
                .Where(message => (MqttHelpers.IsRealtimeDataTopic(message.Topic)))
                .Select(message => TranslatorFor(message.Topic).Value?.Translate(message))
                .Where(translatedMessage => translatedMessage.HasValue && translatedMessage.Value.IsSome)
                .Select(translatedMessage => (IMessage)(translatedMessage.HasValue ? translatedMessage.Value.Value : null))
                .OfType<AirCareTelemetryMessage>();

        /// <summary>
        /// The translator is looked up from the base topic rather than the received one. For
        /// example, dev/abc/mapping/25 becomes dev/abc/mapping/#, which still has the mapping
        /// segment, so GetThingFromTopic still resolves abc and MessageTranslatorFor still sees a
        /// mapping topic.
        /// </summary>
        public IObservable<MappingMessage> MappingObservable =>
            _messageReceiver.IncomingMessageObservable
                .Where(message => (MqttHelpers.IsMappingTopic(message.Topic)))
                .Select(message => TranslatorFor(MqttHelpers.GetMappingBaseTopic(message.Topic)).Value?.Translate(message))
                .Where(translatedMessage => translatedMessage.HasValue && translatedMessage.Value.IsSome)
                .Select(translatedMessage => (IMessage)(translatedMessage.HasValue ? translatedMessage.Value.Value : null))
                .OfType<MappingMessage>();

        /// <summary>
        /// Only robot-family things map command-response topics to a translator. The thing name is
        /// taken from the segment before mapcontrol.
        /// </summary>
        public IObservable<CommandResponse> CommandResponseObservable =>
            _messageReceiver.IncomingMessageObservable
                .Where(message => (MqttHelpers.IsCommandResponseTopic(message.Topic)))
                .Select(message => TranslatorFor(message.Topic).Value?.Translate(message))
                .Where(translatedMessage => translatedMessage.HasValue && translatedMessage.Value.IsSome)
                .Select(translatedMessage => (IMessage)(translatedMessage.HasValue ? translatedMessage.Value.Value : null))
                .OfType<CommandResponse>();

        /// <summary>
        /// Picks the translator kind from the product family, then the model where relevant, then
        /// the topic. Within a family the checks run in order and the first match wins; any
        /// combination that matches nothing falls through to Unknown.
        /// </summary>
        private MessageTranslatorType MessageTranslatorFor(string topic, ProductType productType)
        {
            switch (productType.ProductFamily)
            {
                case ProductFamily.AirPurifier:
                    if (MqttHelpers.IsShadowGetAcceptedTopic(topic))
                        return MessageTranslatorType.AircareGetAcceptedTranslator;

                    if (MqttHelpers.IsShadowUpdateAcceptedTopic(topic))
                        return MessageTranslatorType.AircareUpdatedAcceptedTranslator;

                    if (MqttHelpers.IsShadowUpdateRejectedTopic(topic))
                        return MessageTranslatorType.AircareUpdateRejectedTranslator;

                    if (MqttHelpers.IsRealtimeDataTopic(topic))
                        return MessageTranslatorType.AircareTelemetryTranslator;
                    break;
                case ProductFamily.CrossWave:
                    // CrossWave has translators only for the X7 and CrossWave3 models, and other
                    // models reach Unknown. CrossWave3 uses one translator for both get and
                    // update.
                    switch (productType.ModelType)
                    {
                        case ModelType.CrossWaveX7:
                            if (MqttHelpers.IsShadowGetAcceptedTopic(topic))
                                return MessageTranslatorType.X7MultisurfaceGetAcceptedTranslator;

                            if (MqttHelpers.IsShadowUpdateAcceptedTopic(topic))
                                return MessageTranslatorType.X7MultisurfaceUpdateAcceptedTranslator;
                            break;
                        case ModelType.CrossWave3:
                            if (MqttHelpers.IsShadowGetAcceptedTopic(topic))
                                return MessageTranslatorType.CW3MultisurfaceShadowTranslator;

                            if (MqttHelpers.IsShadowUpdateAcceptedTopic(topic))
                                return MessageTranslatorType.CW3MultisurfaceShadowTranslator;
                            break;
                    }
                    break;
                case ProductFamily.Robot:
                    // Mapping is tested before the shadow checks, so a topic that matches both is
                    // treated as mapping.
                    if (MqttHelpers.IsMappingTopic(topic))
                        return MessageTranslatorType.MappingTranslator;

                    if (MqttHelpers.IsShadowGetAcceptedTopic(topic))
                        return MessageTranslatorType.RobotFullShadowTranslator;

                    if (MqttHelpers.IsShadowUpdateAcceptedTopic(topic))
                    {
                        // On update-accepted, SpinWave2 gets the accepted-shadow translator, while
                        // every other robot model reuses the full-shadow translator that
                        // get-accepted uses.
                        switch (productType.ModelType)
                        {
                            case ModelType.SpinWave2:
                                return MessageTranslatorType.RobotAcceptedShadowTranslator;
                            default:
                                return MessageTranslatorType.RobotFullShadowTranslator;
                        }
                    }
                        
                    if (MqttHelpers.IsCommandResponseTopic(topic))
                        return MessageTranslatorType.CommandResponseTranslator;

                    break;
            }
            return MessageTranslatorType.Unknown;
        }


        /// <summary>
        /// Overwrites any earlier entry for the same thing name, so registering again changes which
        /// translators are chosen for that thing's later messages.
        /// </summary>
        public void RegisterProductType(string thingName, ProductType productType)
        {
            StructuredLogger.Debug($"[Message Channel] Adding product type for {thingName}: {productType.ProductFamily} - {productType.ModelType}");
            productTypeDictionary[thingName] = productType;
        }

        /// <summary>
        /// Resolves the thing from the topic, then its registered product type, then the translator
        /// kind. Each call builds a new translator instance and passes the shared analytics or
        /// mapping service to those that take one. An unregistered thing or an Unknown kind reaches
        /// the null returns.
        /// </summary>
        public Option<ITranslator> TranslatorFor(string topic)
        {
            var thingName = MqttHelpers.GetThingFromTopic(topic);
            // TryGetValue leaves productType null when the thing was never registered, and the
            // check below catches that case.
            productTypeDictionary.TryGetValue(thingName, out var productType);
            if (productType != null)
            {
                var messageTranslatorType = MessageTranslatorFor(topic, productType);

                switch (messageTranslatorType)
                {
                    case MessageTranslatorType.AircareGetAcceptedTranslator:
                        return new AirCareFullShadowTranslator(_analyticsService);
                    case MessageTranslatorType.AircareUpdatedAcceptedTranslator:
                        return new AirCareAcceptedShadowTranslator();
                    case MessageTranslatorType.AircareUpdateRejectedTranslator:
                        return new AirCareRejectedShadowTranslator();
                    case MessageTranslatorType.AircareTelemetryTranslator:
                        return new AirCareTelemetryTranslator();
                    case MessageTranslatorType.MappingTranslator:
                        return new MappingTranslator(_mappingService);
                    case MessageTranslatorType.CommandResponseTranslator:
                        return new CommandResponseTranslator();
                    case MessageTranslatorType.X7MultisurfaceGetAcceptedTranslator:
                        return new X7MultisurfaceFullShadowTranslator(_analyticsService);
                    case MessageTranslatorType.X7MultisurfaceUpdateAcceptedTranslator:
                        return new X7MultisurfaceAcceptedShadowTranslator();
                    case MessageTranslatorType.CW3MultisurfaceShadowTranslator:
                        return new CW3MultisurfaceShadowTranslator(_analyticsService);
                    case MessageTranslatorType.RobotFullShadowTranslator:
                        return new RobotFullShadowTranslator(_analyticsService);
                    case MessageTranslatorType.RobotAcceptedShadowTranslator:
                        return new RobotAcceptedShadowTranslator();

                    default:
                        return null;
                }
            }

            return null;
        }
    }
}
