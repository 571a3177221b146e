/*
 * Message handler that also exposes incoming MQTT messages as an observable.
 */
using System;
using Obroria.Mqtt.Models;

namespace Obroria.Mqtt
{
    public interface IObroriaMqttMessageReceiver : IObroriaMqttMessageReceivedHandler
    {
        IObservable<IncomingMessage> IncomingMessageObservable { get; }
    }
}
