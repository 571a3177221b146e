// Stand-in for the cloud's MQTT-over-WebSocket broker and device shadow service (MQTTnet.Server at /mqtt): it answers
// $aws/things/{t}/shadow[/name/robot]/get with the stored document, applies an update's desired state as the robot
// does and publishes .../update/accepted, and runs the commands sent on {stage}/{t}/cmd/req and {stage}/{t}/mapcontrol.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MQTTnet;
using MQTTnet.AspNetCore;
using MQTTnet.Server;

namespace Obroria.Stubs.Cloud
{
    public static class Broker
    {
        public static void Map(WebApplication app, Store store)
        {
            // The app connects with the token GET /connection gave it, or its own access token.
            app.Use(async (context, next) =>
            {
                if (context.Request.Path == "/mqtt")
                {
                    bool allowed;
                    lock (store.Gate)
                        allowed = store.SignedTokens.ContainsKey(context.Request.Headers["x-amz-customauthorizer-signature"].ToString())
                                  || store.UserForAccessToken(context.Request.Headers["x-obroria-auth-token"].ToString()) != null;
                    if (!allowed)
                    {
                        context.Response.StatusCode = 403;
                        return;
                    }
                }
                await next();
            });
            app.MapMqtt("/mqtt");
            app.UseMqttServer(server =>
            {
                store.Publish = (topic, payload) => server.InjectApplicationMessage(
                    new InjectedMqttApplicationMessage(new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(payload.ToJsonString()).Build())
                    { SenderClientId = "cloud" });
                store.PublishBytes = (topic, payload) => server.InjectApplicationMessage(
                    new InjectedMqttApplicationMessage(new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(payload).Build())
                    { SenderClientId = "cloud" });
                server.InterceptingPublishAsync += e =>
                {
                    Handle(store, e.ApplicationMessage.Topic, e.ApplicationMessage.ConvertPayloadToString());
                    return Task.CompletedTask;
                };
            });
        }

        static void Handle(Store store, string topic, string payload)
        {
            JsonObject message;
            try { message = JsonNode.Parse(string.IsNullOrWhiteSpace(payload) ? "{}" : payload) as JsonObject ?? new JsonObject(); }
            catch (Exception) { message = new JsonObject(); }
            var parts = topic.Split('/');
            lock (store.Gate)
            {
                if (topic.StartsWith("$aws/things/") && parts.Length > 3)
                {
                    var shadow = string.Join('/', parts.Take(parts.Length > 6 && parts[4] == "name" ? 6 : 4));
                    var action = topic.Substring(shadow.Length);
                    // Other shadow actions, such as /delete, get no answer here, while the AWS
                    // shadow service handles /delete and answers on its accepted or rejected
                    // topic.
                    if (action != "/get" && action != "/update") return;
                    if (!store.Things.TryGetValue(parts[2], out var t) || t.OwnerId == null)
                    {
                        store.Publish(topic + "/rejected", new JsonObject { ["code"] = 404, ["message"] = $"No shadow exists with name: '{parts[2]}'" });
                        return;
                    }
                    if (action == "/get") store.Publish(topic + "/accepted", store.ShadowDocument(t));
                    else
                    {
                        var state = message["state"] as JsonObject ?? new JsonObject();
                        var desired = state["desired"] as JsonObject ?? new JsonObject();
                        // A reported section is merged into the desired one and applied to the
                        // robot as well, whereas the AWS shadow service stores reported state as
                        // it is and never treats it as desired.
                        if (state["reported"] is JsonObject reported) Json.Merge(desired, reported);
                        store.ApplyToRobot(t, desired);
                    }
                    return;
                }
                // {stage}/{thing}/cmd/req and {stage}/{thing}/mapcontrol[/req]: the robot runs the command and answers on mapcontrol/resp.
                var at = Array.FindIndex(parts, p => p == "cmd" || p == "mapcontrol");
                if (at < 1 || topic.EndsWith("/resp") || !store.Things.TryGetValue(parts[at - 1], out var robot) || robot.OwnerId == null) return;
                // On cmd/req the command is the message itself (or its "command" object); on mapcontrol it is a map control.
                // A map command names the state it puts the robot in.
                var desiredState = new JsonObject();
                if (parts[at] == "mapcontrol") desiredState["mapcontrol"] = message.DeepClone();
                else desiredState["command"] = (message["command"] as JsonObject ?? message).DeepClone();
                var named = Json.Str(desiredState["command"], "state") ?? MapCommandState(Json.Str(message, "command", "cmd"));
                if (named != null)
                {
                    var command = desiredState["command"] as JsonObject ?? new JsonObject { ["id"] = Json.Find(message, "id")?.DeepClone() };
                    command["state"] = named;
                    desiredState["command"] = command;
                }
                store.ApplyToRobot(robot, desiredState);
                store.Publish(string.Join('/', parts.Take(at - 1).Append(robot.Name).Append("mapcontrol").Append("resp")), new JsonObject
                {
                    ["id"] = Json.Find(message, "id", "commandId")?.DeepClone(),
                    ["commandId"] = Json.Find(message, "id", "commandId")?.DeepClone(),
                    ["errors"] = new JsonArray()
                });
                if (parts[at] == "mapcontrol") store.AnswerMapControl(robot, string.Join('/', parts.Take(at - 1)), message);
            }
        }

        /// <summary>The state a map command puts the robot in: driving to a spot, or cleaning.</summary>
        static string MapCommandState(string command) => command switch
        {
            "toLocation" => "driving",
            "areaClean" or "tempZoneClean" or "mapClean" or "genMap" => "cleaning",
            _ => null
        };
    }
}
