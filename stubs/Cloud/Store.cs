// Stand-in for the cloud's and the robots' state: one in-memory store behind the REST routes, the MQTT broker and the
// robot's access-point routes. It starts empty; every record in it comes from what the app sent, or what a test
// publishes as the service's operators would (feature flags, content, firmware images, strings, stores).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Obroria.Stubs.Cloud
{
    public class User
    {
        public string Id, Email, Password, AcceptedTermsId;
        public JsonObject Data = new JsonObject();          // the /users/self document (UserDataRaw shape)
        public JsonObject ContactProfile, NotificationPreferences, Drs;
        public JsonArray Registrations = new JsonArray(), Feedback = new JsonArray(), Incidents = new JsonArray(),
            Notifications = new JsonArray(), LogBatches = new JsonArray();
    }

    public class Session
    {
        public string UserId, AccessToken, RefreshToken;
        public DateTime ExpiresAt;
    }

    public class CleanSession
    {
        public DateTime Start, End;
    }

    public class Thing
    {
        public string Name, Serial, Sku, Mac, OwnerId, RequesterId, Token, HomeSsid, HomeSecurity;
        public int? HomeChannel;
        public bool PairingCompleted;
        public JsonObject UserConfig = new JsonObject();
        public JsonObject Reported = new JsonObject();
        public long Version;
        public List<CleanSession> Sessions = new List<CleanSession>();
        public List<JsonObject> Commands = new List<JsonObject>();
        public JsonObject OtaRequest;                        // progress of each part /ota/start named
        public long OtaReceived;                             // bytes pushed through /mapi/ota_upgrade
        public JsonObject Job;                               // the last cloud firmware job
        public Dictionary<string, string> Firmware = new Dictionary<string, string>(); // installed version by type
        public JsonObject PairingLog;
        public Dictionary<string, double> ConsumableHours = new Dictionary<string, double>(); // cleaning hours each consumable lasts
        public Dictionary<string, DateTime> ConsumableReset = new Dictionary<string, DateTime>();
        public List<AirReading> Readings = new List<AirReading>();                     // what an air purifier sent on its realtime topic
    }

    public partial class Store
    {
        public const int ExpiresIn = 3600;
        public readonly object Gate = new object();
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public readonly Dictionary<string, string> SignedTokens = new Dictionary<string, string>();
        public readonly Dictionary<string, Thing> Things = new Dictionary<string, Thing>();
        public readonly HashSet<string> KnownNetworks = new HashSet<string>();
        /// <summary>The feature flags the app asks for (feature, status, sku, region), as the service's operators set them.</summary>
        public readonly JsonArray Features = new JsonArray();
        /// <summary>Released firmware images by "sku/type/version" (wifi, main, main_ui), as the firmware routes serve them.</summary>
        public readonly Dictionary<string, byte[]> FirmwareImages = new Dictionary<string, byte[]>();
        /// <summary>Each product's support content by SKU ({"video": [...], "document": [...]}), as its editors publish it.</summary>
        public readonly Dictionary<string, JsonObject> Content = new Dictionary<string, JsonObject>();
        /// <summary>Each product's automatic replenishment offer by SKU ({"callToActionUrl": ...}), as its editors publish it.</summary>
        public readonly Dictionary<string, JsonObject> Replenishment = new Dictionary<string, JsonObject>();
        /// <summary>The app's latest released version per platform (none: the version the app runs is the latest).</summary>
        public readonly Dictionary<string, string> LatestAppVersions = new Dictionary<string, string>();
        /// <summary>The latest strings of each language ({"version": "3", "strings": {...}}), as translators publish them.</summary>
        public readonly Dictionary<string, JsonObject> Strings = new Dictionary<string, JsonObject>();
        /// <summary>The stores of each country that sell the products ([{"name", "url"}]), as the service's operators set them.</summary>
        public readonly Dictionary<string, JsonArray> RetailStores = new Dictionary<string, JsonArray>();
        /// <summary>The robot whose access point the phone is on: the last one the app asked a pairing token for.</summary>
        public Thing ApRobot;
        /// <summary>Set by the broker: publishes a message to every subscriber.</summary>
        public Action<string, JsonNode> Publish = (topic, payload) => { };

        public User UserByEmail(string email) =>
            Users.Values.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        public Session NewSession(User user)
        {
            var session = new Session
            {
                UserId = user.Id,
                AccessToken = Guid.NewGuid().ToString("N"),
                RefreshToken = Guid.NewGuid().ToString("N"),
                ExpiresAt = DateTime.UtcNow.AddSeconds(ExpiresIn)
            };
            Sessions[session.AccessToken] = session;
            return session;
        }

        public JsonObject TokenAnswer(Session s) => new JsonObject
        {
            ["access_token"] = s.AccessToken,
            ["refresh_token"] = s.RefreshToken,
            ["identity_token"] = s.UserId,
            ["expires_in"] = ExpiresIn
        };

        public User UserForAccessToken(string token)
        {
            if (token == null || !Sessions.TryGetValue(token, out var s) || s.ExpiresAt < DateTime.UtcNow) return null;
            return Users.TryGetValue(s.UserId, out var u) ? u : null;
        }

        /// <summary>Gives a user a product that is already paired, of the model the SKU names (for a test to start from).</summary>
        public Thing AddProduct(User owner, string sku)
        {
            var t = new Thing { Name = Guid.NewGuid().ToString("N"), Sku = sku, OwnerId = owner.Id, PairingCompleted = true };
            t.Serial = t.Name;
            Things[t.Name] = t;
            return t;
        }

        public IEnumerable<Thing> ThingsOf(User user) => Things.Values.Where(t => t.OwnerId == user.Id);

        public void RemoveUser(User user)
        {
            foreach (var t in ThingsOf(user).ToList()) Things.Remove(t.Name);
            foreach (var k in Sessions.Where(p => p.Value.UserId == user.Id).Select(p => p.Key).ToList()) Sessions.Remove(k);
            Users.Remove(user.Id);
        }

        /// <summary>The full shadow document as the device shadow service answers it.</summary>
        public JsonObject ShadowDocument(Thing t) => new JsonObject
        {
            ["state"] = new JsonObject { ["reported"] = t.Reported.DeepClone() },
            ["version"] = t.Version,
            ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
        };

        /// <summary>
        /// Acts as the robot: merges what was asked into its reported state, then runs the command it names
        /// (command.state becomes the operating state, a clean opens a history session and a stop closes it),
        /// and announces the new document on both the classic and the named "robot" shadow.
        /// </summary>
        public void ApplyToRobot(Thing t, JsonObject desired)
        {
            // The robot keeps one set of cleanings: the older layout sends it as userConfig.schedule.
            if (desired["userConfig"] is JsonObject config && config["schedule"] is JsonNode schedule)
            {
                config.Remove("schedule");
                Json.Merge(desired, new JsonObject { ["settings"] = new JsonObject { ["cleanings"] = schedule } });
            }
            // A consumable reset ({"reset": [names]}, or under "usage") starts its use over.
            if (((desired["usage"] as JsonObject)?["reset"] ?? desired["reset"]) is JsonArray reset)
                foreach (var name in reset) t.ConsumableReset[name?.ToString() ?? ""] = DateTime.UtcNow;
            var command = desired["command"] as JsonObject;
            var state = Json.Str(command, "state");
            foreach (var replaced in new[] { "command", "mapcontrol" })
                if (desired[replaced] != null && (replaced != "command" || state != null)) t.Reported.Remove(replaced);     // a new robot command replaces the last one
            Json.Merge(t.Reported, desired);
            if (desired["userConfig"] is JsonObject uc) Json.Merge(t.UserConfig, uc);
            // The robot runs at the fan speed it was given, and its status reports it.
            if (Json.Str(desired["userConfig"] ?? desired["settings"], "fanSpeed") is string fanSpeed)
            {
                if (t.Reported[StatusKey(t)] is not JsonObject status) t.Reported[StatusKey(t)] = status = new JsonObject();
                status["fanSpeed"] = fanSpeed;
            }
            if (command != null && state == null) ApplyAirCommand(t, command);
            if (command != null)
            {
                var record = (JsonObject)command.DeepClone();
                record["receivedTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                t.Commands.Add(record);
            }
            if (Entered(state) is string entered) SetOperatingState(t, entered);
            if (desired["mapcontrol"] is JsonObject map) ApplyMapControl(t, map);
            t.Version++;
            Announce(t);
        }

        /// <summary>An air purifier's command (one without a state verb) is carried out at once: its unit, fan and display report what was asked.</summary>
        static void ApplyAirCommand(Thing t, JsonObject command)
        {
            if (t.Reported["state"] is not JsonObject unit) t.Reported["state"] = unit = new JsonObject();
            if (Json.Bool(command, "powerOn") is bool on) { unit["unit"] = on ? "yes" : "no"; Run(t, on); }
            if (Json.Str(command["mode"], "fanSpeed") is string fan) unit["mode"] = new JsonObject { ["fan"] = fan };
            if (Json.Str(command["display"], "mode") is string display) unit["display"] = new JsonObject { ["mode"] = display };
        }

        /// <summary>The zone commands of a map control: createArea keeps the area the app sent, deleteArea drops one or all.</summary>
        void ApplyMapControl(Thing t, JsonObject map)
        {
            var commands = RobotMap.Commands(map);
            if (commands.Contains("createArea") || commands.Contains("deleteArea")) MapOf(t).Control(commands, map);
        }

        /// <summary>The state a robot enters on a command verb (clean, pause, dock; a ping only chimes); a state named outright stays.</summary>
        static string Entered(string command) => command switch
        {
            "ping" => null,
            "clean" => "cleaning",
            "pause" => "paused",
            "dock" => "docking",
            _ => command
        };

        /// <summary>Where a robot reports its status: "state" on a 3.x robot (it reports "sv"), "status" on a legacy one.</summary>
        public static string StatusKey(Thing t) => t.Reported["sv"] != null ? "state" : "status";

        public void SetOperatingState(Thing t, string state)
        {
            var holder = StatusKey(t);
            if (t.Reported[holder] is not JsonObject status) t.Reported[holder] = status = new JsonObject();
            status["state"] = state;
            Run(t, state.StartsWith("clean", StringComparison.OrdinalIgnoreCase) || state.Equals("spot", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A product that starts (a robot cleaning, a purifier switched on) opens a run; one that stops closes it.</summary>
        static void Run(Thing t, bool on)
        {
            var open = t.Sessions.LastOrDefault(s => s.End == default);
            if (on && open == null) t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow });
            if (!on && open != null) open.End = DateTime.UtcNow;
        }

        public void Announce(Thing t)
        {
            var doc = ShadowDocument(t);
            Publish($"$aws/things/{t.Name}/shadow/update/accepted", doc);
            Publish($"$aws/things/{t.Name}/shadow/name/robot/update/accepted", doc);
        }
    }
}
