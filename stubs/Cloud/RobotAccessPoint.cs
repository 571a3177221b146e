// Stand-in for the robot's own HTTP server on its Wi-Fi access point (RobotBaseUrl), as ObroriaRobotApiClient calls
// it. It answers for the robot the phone is on: the one the app last asked a pairing token for, or named by /idreq.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Obroria.Stubs.Cloud
{
    public static class RobotAccessPoint
    {
        static readonly HttpClient Downloads = new HttpClient();
        // The progress entry names the robot's parts the way the robot does.
        static string Part(string type) => type == "main" ? "mcu" : type == "main_ui" ? "main+ui" : type;

        public static void Map(WebApplication app, Store store)
        {
            void On(string verb, string path, Func<Req, Thing, IResult> handler) => app.On(store, verb, path,
                r => store.ApRobot == null ? Json.Error(404, "No robot access point joined") : handler(r, store.ApRobot), anonymous: true);

            On("GET", "/info/device", (r, t) => Json.Ok(new JsonObject
            {
                ["fwver"] = t.Firmware.GetValueOrDefault("wifi") ?? t.Firmware.GetValueOrDefault("main") ?? "",
                ["model"] = t.Sku,
                ["serial"] = t.Serial,
                ["error"] = new JsonArray()
            }));
            On("GET", "/info/wifi", (r, t) => Json.Ok(new JsonObject
            {
                ["ssid"] = t.HomeSsid, ["security"] = t.HomeSecurity, ["channel"] = t.HomeChannel, ["mac"] = t.Mac, ["connected"] = t.PairingCompleted,
                ["fwver"] = t.Firmware.GetValueOrDefault("wifi") ?? ""
            }));
            // The networks the robot sees: the ones robots here were told to join.
            On("GET", "/info/scan", (r, t) => Json.Ok(new JsonObject
            {
                ["errors"] = new JsonArray(),
                ["macap"] = t.Mac,
                ["ssids"] = Json.Array(store.KnownNetworks.Select((ssid, i) => (ssid, i)), n => new JsonObject
                {
                    ["id"] = n.i, ["ssid"] = n.ssid, ["security"] = store.Things.Values.FirstOrDefault(x => x.HomeSsid == n.ssid)?.HomeSecurity
                })
            }));
            On("GET", "/info/pairingLog", (r, t) => t.PairingLog == null ? Json.Error(404, "No pairing attempt yet") : Json.Ok(t.PairingLog));
            On("GET", "/mfg/get_connection_status", (r, t) => Json.Ok(new JsonObject { ["state"] = t.HomeSsid == null ? "disconnected" : "connected" }));
            app.On(store, "GET", "/idreq", r =>
            {
                var robot = store.Things.Values.FirstOrDefault(x => x.Token != null && x.Token == r.Query("muid"));
                if (robot == null) return Json.Error(404, "Unknown token");
                store.ApRobot = robot;
                return Json.Ok(new JsonObject { ["thingName"] = robot.Name });
            }, anonymous: true);
            // The robot joins the home network and, holding a pairing token, completes the session with the cloud.
            On("POST", "/connect", (r, t) =>
            {
                var ssid = Json.Str(r.Body, "ssid");
                var joined = !string.IsNullOrEmpty(ssid);
                t.PairingLog = new JsonObject { ["homeNetworkFound"] = joined ? 1 : -1, ["connect"] = joined, ["ssid"] = ssid };
                if (!joined) return Json.Ok(new JsonObject { ["errors"] = new JsonArray(new JsonObject { ["id"] = 1, ["desc"] = "ssid is required" }) });
                t.HomeSsid = ssid;
                t.HomeSecurity = Json.Str(r.Body, "security");
                t.HomeChannel = int.TryParse(Json.Str(r.Body, "channel"), out var ch) ? ch : null;
                store.KnownNetworks.Add(ssid);
                if (t.RequesterId != null && t.Token != null)
                {
                    t.OwnerId = t.RequesterId;
                    t.PairingCompleted = true;
                    store.ApplyToRobot(t, new JsonObject { ["status"] = new JsonObject { ["connected"] = true } });
                }
                return Json.Ok(new JsonObject { ["errors"] = new JsonArray() });
            });

            // Local firmware update: the robot downloads each file the app names (from the phone's own server) and
            // checks its sha256; or the app pushes the image in chunks.
            On("POST", "/ota/start", (r, t) =>
            {
                t.OtaRequest = new JsonObject();
                foreach (var part in (r.Body as JsonObject ?? new JsonObject()).Where(p => p.Value is JsonObject).ToList())
                {
                    // A single part comes named as the app's property (Wifi, Main, MainUi).
                    var type = part.Key == "MainUi" ? "main_ui" : part.Key.ToLowerInvariant();
                    var url = Json.Str(part.Value, "url");
                    var sha = Json.Str(part.Value, "sha256");
                    var version = Json.Str(part.Value, "version") ?? Json.Str(part.Value["versions"], "main");
                    t.OtaRequest[Part(type)] = new JsonObject { ["state"] = "downloading", ["percent"] = 0 };
                    Task.Run(async () =>
                    {
                        string state;
                        try
                        {
                            var bytes = await Downloads.GetByteArrayAsync(url);
                            state = sha == null || Convert.ToHexString(SHA256.HashData(bytes)).Equals(sha, StringComparison.OrdinalIgnoreCase) ? "done" : "error";
                        }
                        catch (Exception) { state = "error"; }
                        lock (store.Gate)
                        {
                            t.OtaRequest[Part(type)] = new JsonObject { ["state"] = state, ["percent"] = state == "done" ? 100 : 0 };
                            if (state == "done" && version != null) t.Firmware[type] = version;
                        }
                    });
                }
                return Json.Ok(new JsonObject { ["success"] = "true" });
            });
            On("GET", "/ota/status", (r, t) => Json.Ok(new JsonObject
            {
                ["files"] = t.OtaRequest == null
                    ? new JsonArray(new JsonObject { ["wifi"] = new JsonObject { ["state"] = "idle", ["percent"] = 0 } })
                    : new JsonArray(t.OtaRequest.DeepClone())
            }));
            On("POST", "/mapi/ota_upgrade", (r, t) =>
            {
                long.TryParse(r.Query("offset"), out var offset);
                long.TryParse(r.Query("filesize"), out var size);
                if (offset == 0) t.OtaReceived = 0;
                if (offset != t.OtaReceived) return Json.Error(400, $"Expected offset {t.OtaReceived}");
                t.OtaReceived = offset + r.Raw.Length;
                return Json.Ok(new JsonObject { ["received"] = t.OtaReceived, ["filesize"] = size, ["state"] = t.OtaReceived >= size ? "done" : "downloading" });
            });
        }
    }
}
