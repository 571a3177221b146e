/*
 * Defines the MQTT connection states and a service that publishes shadow updates or topic
 * messages, reporting success as a bool. The service exposes its connection state as an
 * observable.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Mqtt
{
    public enum MqttState
    {
        ConnectionFailed, 
        Disconnected,
        Connecting,
        Connected
    }

    public interface IMqttService
    {
        Task<bool> PublishShadowUpdate(string thingName, object updates);

        Task<bool> PublishToTopic(string topic, object updates);

        IObservable<MqttState> MqttConnectionState { get; }

        Task ForceRefreshMqttConnection();

        int AttemptConnection { get; set; }
    }
}
