/*
 * Turns each MQTT message delivered to the received-message handler into a notification on an
 * observable stream. Callers subscribe to IncomingMessageObservable; AsObservable hides the
 * subject, so they cannot push messages into it themselves.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using StructuredLogging;

namespace Obroria.Mqtt
{
    using Obroria.Mqtt.Models;


    public class ObroriaMqttMessageReceiver : IObroriaMqttMessageReceiver, IObroriaMqttMessageReceivedHandler
    {
        
        public IObservable<IncomingMessage> IncomingMessageObservable { get; }
        private readonly ISubject<IncomingMessage> _incomingMessageSubject = new Subject<IncomingMessage>();

        public ObroriaMqttMessageReceiver()
        {
            IncomingMessageObservable = _incomingMessageSubject.AsObservable();
        }

        public Task HandleApplicationMessageReceivedAsync(IncomingMessage message)
        {
            // Each message is pushed from a thread-pool task, so subscribers run off the caller's
            // thread; the returned task completes once Subject has passed the message to every
            // current subscriber.
            return Task.Run(() =>
            {
                StructuredLogger.Debug($"Received a message on {message.Topic}");
                _incomingMessageSubject.OnNext(message);
            });
        }
    }
}
