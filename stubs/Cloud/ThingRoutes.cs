// Stand-in for the cloud REST API's product routes (pairing tokens and sessions, things, robot updates, schedules,
// usage, history, firmware) and GET /connection, as the app's ObroriaApiClient calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Obroria.Stubs.Cloud
{
    public static class ThingRoutes
    {
        static JsonObject ThingRaw(Thing t) => new JsonObject
        {
            ["thingName"] = t.Name,
            ["sku"] = t.Sku,
            ["baseSku"] = t.Sku,
            ["serialNumber"] = t.Serial,
            ["friendlyName"] = Json.Str(t.UserConfig, "friendlyName"),
            ["userConfig"] = t.UserConfig.DeepClone(),
            ["schedule"] = Cleanings(t)?.DeepClone() ?? new JsonObject()
        };

        static JsonObject Cleanings(Thing t) => (t.Reported["settings"] as JsonObject)?["cleanings"] as JsonObject;

        /// <summary>History bounds arrive in seconds or in milliseconds (DateTime bounds are sent as milliseconds).</summary>
        static DateTime Bound(string value, DateTime fallback) =>
            double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v)
                ? DateTimeOffset.FromUnixTimeMilliseconds((long)(v > 1e11 ? v : v * 1000)).UtcDateTime : fallback;

        static long Ms(DateTime d) => new DateTimeOffset(d).ToUnixTimeMilliseconds();

        static IResult History(Store store, Req r, string namesKey, Func<Thing, List<CleanSession>, JsonObject> device)
        {
            var names = (r.Query(namesKey) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            var from = Bound(r.Query("startDate"), DateTime.MinValue);
            var to = Bound(r.Query("endDate"), DateTime.MaxValue);
            var things = store.ThingsOf(r.User).Where(t => names.Length == 0 || names.Contains(t.Name) || names.Contains(t.Serial));
            return Json.Ok(new JsonObject
            {
                ["devices"] = Json.Array(things, t => device(t, t.Sessions.Where(s => s.Start >= from && s.Start <= to).ToList()))
            });
        }

        static string Newest(IEnumerable<string> versions) => versions.Where(v => v != null).OrderBy(v => v).LastOrDefault();

        static double Minutes(CleanSession s) => ((s.End == default ? DateTime.UtcNow : s.End) - s.Start).TotalMinutes;

        public static void Map(WebApplication app, Store store)
        {
            Thing Owned(Req r) => store.Things.TryGetValue(r.Route("t") ?? "", out var t) && t.OwnerId == r.User.Id ? t : null;

            app.On(store, "GET", "/connection", r =>
            {
                var token = Guid.NewGuid().ToString("N");
                store.SignedTokens[token] = r.User.Id;
                return Json.Ok(new JsonObject { ["signedUrl"] = $"ws://{r.Context.Request.Host}/mqtt", ["signedToken"] = token, ["authorizerName"] = "stand-in" });
            });

            // Pairing: the app asks a token for the robot named in its QR code, hands it to the robot on its access
            // point, the robot joins the home network and completes the session for the user who asked.
            app.On(store, "POST", "/robot-cert-tokens", r =>
            {
                var serial = Json.Str(r.Body, "serialNumber");
                if (string.IsNullOrEmpty(serial)) return Json.Error(400, "serialNumber is required");
                if (!store.Things.TryGetValue(serial, out var t)) store.Things[serial] = t = new Thing { Name = serial, Serial = serial };
                t.Sku = Json.Str(r.Body, "sku") ?? t.Sku;
                t.Mac = Json.Str(r.Body, "macAddress") ?? t.Mac;
                t.RequesterId = r.User.Id;
                t.Token = Guid.NewGuid().ToString("N");
                t.PairingCompleted = false;
                store.ApRobot = t;
                return Json.Ok(new JsonObject { ["token"] = t.Token, ["thingName"] = t.Name });
            });
            app.On(store, "GET", "/users/self/pairing-sessions/completed", r => Json.Ok(Json.Array(
                store.Things.Values.Where(t => t.PairingCompleted && t.OwnerId == r.User.Id && t.Name == r.Query("thingName") && t.Token == r.Query("pairingToken")),
                t => new JsonObject { ["thingName"] = t.Name })));

            // Products offered for pairing: the models robots here have been paired as, each with its product-selection step.
            app.On(store, "GET", "/products/region/{region}", r =>
            {
                var products = new JsonObject();
                foreach (var sku in store.Things.Values.Select(t => t.Sku).Where(s => s != null).Distinct())
                    products[sku] = new JsonObject { ["baseSku"] = sku, ["skus"] = new JsonArray(JsonValue.Create(sku)), ["wizard"] = new JsonObject { ["ProductSelection"] = new JsonObject { ["stage"] = "ProductSelection", ["titleToken"] = sku } } };
                return Json.Ok(products);
            }, anonymous: true);
            app.On(store, "GET", "/things", r => Json.Ok(Json.Array(store.ThingsOf(r.User), ThingRaw)));
            app.On(store, "PATCH", "/things/{t}/userConfig", r =>
            {
                var t = Owned(r);
                if (t == null) return Json.Error(404, "No such thing");
                store.ApplyToRobot(t, new JsonObject { ["userConfig"] = r.Body.DeepClone() });
                return Results.Ok();
            });
            app.On(store, "PATCH", "/robot/{t}", r =>
            {
                var t = Owned(r);
                if (t == null || r.Body is not JsonObject body) return Json.Error(404, "No such thing");
                store.ApplyToRobot(t, body);
                return Results.Ok();
            });
            // Removing a product; a factory reset also wipes the robot and its history.
            app.On(store, "DELETE", "/robot/{t}", r =>
            {
                var t = Owned(r);
                if (t == null) return Json.Error(404, "No such thing");
                t.OwnerId = null;
                if (Json.Bool(r.Body, "deleteHistory") == true) store.Things.Remove(t.Name);
                return Results.Ok();
            });
            app.On(store, "DELETE", "/schedules/{t}/{id}", r =>
            {
                var t = Owned(r);
                var cleanings = t == null ? null : Cleanings(t);
                if (cleanings == null || !cleanings.Remove(r.Route("id"))) return Json.Error(404, "No such schedule");
                t.Version++;
                store.Announce(t);
                return Results.Ok();
            });
            // Consumable usage: the cleaning hours since each consumable was last reset, against the hours it lasts.
            app.On(store, "GET", "/things/{t}/usage", r =>
            {
                var t = Owned(r);
                if (t == null) return Json.Error(404, "No such thing");
                var usage = new JsonObject();
                foreach (var (name, lasts) in t.ConsumableHours)
                {
                    var used = Math.Round(t.Sessions.Where(s => s.Start >= t.ConsumableReset.GetValueOrDefault(name)).Sum(Minutes) / 60, 1);
                    usage[name] = new JsonObject { ["current"] = used, ["maximum"] = lasts, ["percent"] = Math.Round(Math.Max(0, 100 - used / lasts * 100)), ["units"] = "hours" };
                }
                return Json.Ok(usage);
            });

            // History, from the clean sessions the robot ran (a command into a cleaning state opens one, leaving it closes it).
            app.On(store, "GET", "/history/summaries", r => History(store, r, "serialNumbers", (t, sessions) => AirCare.Summary(t, Bound(r.Query("startDate"), DateTime.MinValue), Bound(r.Query("endDate"), DateTime.MaxValue), new JsonObject
            {
                ["thingName"] = t.Name,
                ["serial"] = t.Serial,
                ["baseSku"] = t.Sku,
                ["days"] = Json.Array(sessions.GroupBy(s => s.Start.Date), d => new JsonObject { ["date"] = d.Key.ToString("yyyy-MM-ddT00:00:00Z"), ["value"] = Math.Round(d.Sum(Minutes), 1) }),
                // The period's totals; each session runs one clean cycle (as /history/sessions reports it).
                ["measurements"] = new JsonArray(new JsonObject { ["key"] = "cleanCount", ["value"] = sessions.Count }, new JsonObject { ["key"] = "rinseCount", ["value"] = sessions.Count },
                    new JsonObject { ["key"] = "durationMinutes", ["value"] = Math.Round(sessions.Sum(Minutes), 1) })
            })));
            app.On(store, "GET", "/history/sessions", r => History(store, r, "serialNumbers", (t, sessions) => new JsonObject
            {
                ["thingName"] = t.Name,
                ["baseSku"] = t.Sku,
                ["days"] = Json.Array(sessions.GroupBy(s => s.Start.Date), d => new JsonObject
                {
                    ["date"] = d.Key.ToString("yyyy-MM-dd"),
                    ["sessions"] = Json.Array(d, s => new JsonObject
                    {
                        ["receivedTime"] = Ms(s.Start),
                        ["startTime"] = Ms(s.Start),
                        ["endTime"] = Ms(s.End == default ? DateTime.UtcNow : s.End),
                        ["runTime"] = Math.Round(Minutes(s), 1),
                        ["distance"] = 0,
                        ["cycles"] = 1,
                        ["commands"] = new JsonArray()
                    })
                })
            }));
            // Each command the robot ran in the period, as the verb it ran (clean, pause, dock...).
            app.On(store, "GET", "/history/commands", r => History(store, r, "serialNumbers", (t, sessions) => new JsonObject
            {
                ["serial"] = t.Serial,
                ["commands"] = Json.Array(t.Commands.Select(c => (Command: c, At: Bound(Json.Str(c, "receivedTime"), default)))
                    .Where(c => c.At >= Bound(r.Query("startDate"), DateTime.MinValue) && c.At <= Bound(r.Query("endDate"), DateTime.MaxValue)), c => new JsonObject
                {
                    ["command"] = Json.Str(c.Command, "state"),
                    ["issuedAtStamp"] = Ms(c.At) / 1000,
                    ["issuedAtRobotTZ"] = c.At.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                    ["source"] = "app"
                })
            }));
            app.On(store, "GET", "/history/lifetimes", r => History(store, r, "serialNumbers", (t, sessions) => new JsonObject
            {
                ["thingName"] = t.Name,
                ["serial"] = t.Serial,
                ["baseSku"] = t.Sku,
                ["lifetime"] = new JsonObject
                {
                    ["durationMinutes"] = Math.Round(sessions.Sum(Minutes), 1),
                    ["distanceFeet"] = 0,
                    ["cleanCount"] = sessions.Count
                }
            }));
            app.On(store, "GET", "/history/crossWaveCycles", r => History(store, r, "thingNames", (t, sessions) => new JsonObject
            {
                ["serial"] = t.Serial,
                ["days"] = Json.Array(sessions.GroupBy(s => s.Start.Date), d => new JsonObject
                {
                    ["dateStamp"] = d.Key.ToString("yyyy-MM-dd"), ["mins"] = Math.Round(d.Sum(Minutes)), ["formula"] = 0, ["dirtyTanks"] = 0
                })
            }));

            // Firmware: the latest version is the newest a robot of the model runs or that was released for it (FirmwareImages).
            app.On(store, "GET", "/firmware/latest", r =>
            {
                var type = r.Query("type") ?? "wifi";
                var robots = store.Things.Values.Where(t => t.Name == r.Query("serialNumber") || (t.Sku != null && t.Sku == r.Query("sku")));
                var skus = robots.Select(t => t.Sku).Append(r.Query("sku")).Where(s => s != null).ToList();
                var released = store.FirmwareImages.Keys.Select(k => k.Split('/')).Where(k => skus.Contains(k[0]) && k[1] == type).Select(k => k[2]);
                var version = Newest(robots.Select(t => t.Firmware.GetValueOrDefault(type)).Concat(released));
                if (version == null) return Json.Error(404, "No firmware known");
                var image = skus.Select(s => $"{s}/{type}/{version}").FirstOrDefault(store.FirmwareImages.ContainsKey);
                return Json.Ok(new JsonObject { ["firmwareId"] = $"{type}-{version}", ["firmwareVersion"] = version, ["firmwareBinaryUrl"] = image == null ? null : $"{r.BaseUrl}/firmware/files/{image}/manifest" });
            });
            // A released image's manifest (its part with file name, version and sha256) and the image itself.
            app.On(store, "GET", "/firmware/files/{sku}/{type}/{version}/manifest", r =>
            {
                var key = $"{r.Route("sku")}/{r.Route("type")}/{r.Route("version")}";
                if (!store.FirmwareImages.TryGetValue(key, out var bytes)) return Json.Error(404, "No such firmware");
                return Json.Ok(new JsonObject { [r.Route("type")] = new JsonObject
                {
                    ["version"] = r.Route("version"), ["filename"] = key.Replace('/', '_') + ".bin", ["url"] = $"{r.BaseUrl}/firmware/files/{key}",
                    ["sha256"] = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(bytes)).ToLowerInvariant()
                } });
            }, anonymous: true);
            app.On(store, "GET", "/firmware/files/{sku}/{type}/{version}", r =>
                store.FirmwareImages.TryGetValue($"{r.Route("sku")}/{r.Route("type")}/{r.Route("version")}", out var bytes)
                    ? Results.Bytes(bytes, "application/octet-stream") : Json.Error(404, "No such firmware"), anonymous: true);
            // Updates for a robot: each part (wifi, main, language) that a robot of its model already runs newer.
            app.On(store, "GET", "/firmware/updates", r =>
            {
                var sku = r.Query("sku") ?? (store.Things.TryGetValue(r.Query("thingName") ?? "", out var named) ? named.Sku : null);
                var updates = new JsonArray();
                foreach (var (type, running) in new[] { ("wifi", r.Query("wifiVersion")), ("main", r.Query("mainVersion")), ("language", r.Query("languageVersion")) })
                {
                    var latest = Newest(store.Things.Values.Where(t => t.Sku == sku).Select(t => t.Firmware.GetValueOrDefault(type)));
                    if (latest != null && string.CompareOrdinal(latest, running ?? "") > 0)
                        updates.Add(new JsonObject { ["type"] = type, ["version"] = latest, ["sequence"] = 1, ["language"] = type == "language" ? r.Query("locale") : null });
                }
                return Json.Ok(new JsonObject { ["updates"] = updates });
            });
            app.On(store, "GET", "/firmware/available-language-packs", r => Json.Ok(Json.Array(
                store.Things.Values.Where(t => t.Sku == r.Query("sku")).Select(t => t.Firmware.GetValueOrDefault("language")).Where(l => l != null).Distinct(),
                l => JsonValue.Create(l))));
            // A cloud update job: the robot installs what was named and reports it.
            app.On(store, "POST", "/firmware/update/{t}", r =>
            {
                var t = Owned(r);
                if (t == null) return Json.Error(404, "No such thing");
                var type = Json.Str(r.Body, "fwType") ?? "main";
                t.Firmware[type] = Json.Str(r.Body, "toVersion") ?? Json.Str(r.Body, "locale") ?? "";
                if (type == "language") store.ApplyToRobot(t, new JsonObject { [t.Reported["sv"] != null ? "settings" : "userConfig"] = new JsonObject { ["ui"] = new JsonObject { ["language"] = Json.Str(r.Body, "locale") } } });
                // The robot then reports the version it runs in its shadow's version block.
                else store.ApplyToRobot(t, new JsonObject { [Store.StatusKey(t)] = new JsonObject { ["version"] = new JsonObject { [type] = new JsonObject { ["app"] = t.Firmware[type] } } } });
                var jobId = Guid.NewGuid().ToString("N");
                t.Job = new JsonObject { ["date"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["status"] = "SUCCEEDED", ["jobId"] = jobId, ["progress"] = "100" };
                return Json.Ok(new JsonObject { ["jobId"] = jobId });
            });
            app.On(store, "GET", "/firmware/update/{t}", r => Owned(r) is Thing t ? Json.Ok(t.Job ?? new JsonObject()) : Json.Error(404, "No such thing"));
        }
    }
}
