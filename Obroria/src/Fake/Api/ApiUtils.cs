/*
 * Fake HTTP endpoints that answer requests with fixed or in-memory data, plus the shared helpers
 * for reading JSON bodies, extracting bearer tokens and writing JSON or binary responses. Login
 * checks credentials against ObroriaCloud and stores fresh GUID tokens there. The team and MQTT
 * URL handlers then find the caller from the Authorization header through CheckAuthorization,
 * which has already sent a 401 whenever it returns null. The firmware handler serves files from a
 * firmware folder under the documents folder, while the robot ID and SSID handlers return fixed
 * values without checking authorization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Obroria.FileSystem;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Time;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StructuredLogging;
using SLogProductFamily = StructuredLogging.StructuredLog.SLogProductFamily;
using SLogSubComponent = StructuredLogging.StructuredLog.SLogSubComponent;
using SLogCode = StructuredLogging.StructuredLog.SLogCode;

namespace Obroria.Fake.Api
{
	public static class ApiUtils
    {
		/// <summary>
		/// Serializes with Newtonsoft defaults, sets the status and Content-Length, then writes the
		/// UTF-8 bytes. A null result becomes an empty anonymous object, so the body is "{}" rather
		/// than "null".
		/// </summary>
		public static void SendJsonResponse(HttpListenerContext context, HttpStatusCode statusCode, object result = null)
        {
            if (result == null)
            {
                result = new {};
            }
            string body = JsonConvert.SerializeObject(result);
            byte[] data = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = (int) statusCode;
            // The length is the byte count, not the string length, so multi-byte characters are
            // counted correctly.
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Reads the whole body as text and parses it. A body whose top level is a JSON array or a
        /// plain value makes the cast to JObject throw, and that exception reaches the caller.
        /// </summary>
        public static JObject ReadRequest(HttpListenerContext context)
        {
            var reader = new StreamReader(context.Request.InputStream);
            string body = reader.ReadToEnd();
            reader.Close();
            return (JObject) JsonConvert.DeserializeObject(body);
        }

        /// <summary>
        /// Returns the text after "Bearer " only when the header splits on spaces into exactly two
        /// parts. For example, "Bearer abc" gives "abc", while "Bearer a b" (three parts), "bearer
        /// abc" (case differs) or a missing header give null.
        /// </summary>
        public static string GetAccessToken(HttpListenerRequest request)
        {
            string authHeader = request.Headers[HttpRequestHeader.Authorization.ToString()];
            if (authHeader == null || !authHeader.StartsWith("Bearer "))
            {
                return null;
            }
            var parts = authHeader.Split(' ');
            return parts.Length == 2 ? parts[1] : null;
        }
        
        /// <summary>
        /// Finds the caller from the bearer token. When no user matches, including when there is no
        /// token, it writes a 401 with an empty JSON body and returns null, so callers must return
        /// at once without writing another response.
        /// </summary>
        public static ObroriaCloudUser CheckAuthorization(HttpListenerContext context, ObroriaCloud obroriaCloud)
        {
            string accessToken = GetAccessToken(context.Request);
            var user = obroriaCloud.FindUserByAccessToken(accessToken);
            if (user == null)
            {
                SendJsonResponse(context, HttpStatusCode.Unauthorized);
                return null;
            }
            return user;
        }

        /// <summary>
        /// Writes the bytes and then closes the output stream; a null result sends an empty body.
        /// If anything throws, the message goes to the console, a 502 status is attempted and the
        /// stream is closed.
        /// </summary>
        public static void SendBinaryResponse(HttpListenerContext context, HttpStatusCode statusCode, byte[] result = null)
        {
            try
            {
                if (result == null)
                {
                    result = new byte[0];
                }
                context.Response.StatusCode = (int)statusCode;
                context.Response.ContentLength64 = result.Length;

                Stream stream = context.Response.OutputStream;
                if (stream.CanWrite)
                {
                    stream.Write(result, 0, result.Length);
                }
                stream.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                context.Response.StatusCode = 502;
                context.Response.OutputStream.Close();
            }

        }
    }

    public class FirmwareRequestHandler : IHttpRequestHandler
    {
        private readonly IFileSystemService _fileSystemService; 
        public FirmwareRequestHandler(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        /// <summary>
        /// Serves the file named by the "file" query parameter, taken relative to the firmware
        /// folder.
        /// </summary>
        public void HandleRequest(HttpListenerContext context)
        {
            StructuredLogger.Trace("In the mqtt URL handler", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
            var query = context.Request.QueryString["file"];
            // Both paths are made absolute, so ".." segments are resolved before they are
            // compared.
            string firmwareFolder = Path.GetFullPath(Path.Combine(_fileSystemService.GetDocumentsFolder(), "firmware"));
            string firmwareFileLocation = Path.GetFullPath(Path.Combine(firmwareFolder, query));
            // The prefix ends in exactly one separator. This means a sibling folder such as
            // "firmware2" fails the check, and so does the firmware folder itself.
            string firmwareFolderPrefix = firmwareFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            
            // Example: with folder Docs\firmware, "v2.bin" resolves inside and is served if it
            // exists, while "../other.bin" resolves to Docs\other.bin, fails the prefix test and
            // gets 404. A missing "file" parameter makes Path.Combine throw, and the server turns
            // that into a 500.
            if (!firmwareFileLocation.StartsWith(firmwareFolderPrefix, StringComparison.Ordinal) || !File.Exists(firmwareFileLocation))
            {
                ApiUtils.SendBinaryResponse(context, HttpStatusCode.NotFound);
                return;
            }

            FileInfo fi = new FileInfo(firmwareFileLocation);
            long fileLength = fi.Length;
            
            using (BinaryReader reader = new BinaryReader(new FileStream(firmwareFileLocation, FileMode.Open, FileAccess.Read)))
            {
                // The whole file is read into one array sized from FileInfo.Length and sent as a
                // single 200 response.
                var firmwareBytes = reader.ReadBytes((int) fileLength);
                ApiUtils.SendBinaryResponse(context, HttpStatusCode.OK, firmwareBytes);

            }
        }
        
    }

    public class GetRobotIdRequestHandler : IHttpRequestHandler
    {
        /// <summary>
        /// Always answers 200 with a fixed thing name and ignores the request.
        /// </summary>
        public void HandleRequest(HttpListenerContext context)
        {
            var result = new SendTokenToRobotResponse()
            {
                ThingName = "BobBot007"
            };
            
            ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, result);
        }
    }
    
    public class GetSsidRequestHandler : IHttpRequestHandler
    {
        /// <summary>
        /// Always answers 200 with the same two hard-coded networks; they differ only in name and
        /// both have Id 1.
        /// </summary>
        public void HandleRequest(HttpListenerContext context)
        {
            var ssid1 = new Ssid
            {
                Bssid = "bssid",
                Channel = 6,
                Id = 1,
                Rssi = 3,
                Security = "WPA-PSK",
                SsidName = "Oingo Boingo",
                Strength = 7
            };
            var ssid2 = new Ssid
            {
                Bssid = "bssid",
                Channel = 6,
                Id = 1,
                Rssi = 3,
                Security = "WPA-PSK",
                SsidName = "FBI Service Van",
                Strength = 7
            };
            var result = new SsidInfoResponse()
            {
                Errors = null,
                Ssids = new List<Ssid>()
                {
                    ssid1,ssid2
                },
                Macap = "boo yah"
            };
            
            ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, result);
        }
    }

    public class GetTeamRequestHandler : IHttpRequestHandler
    {
        private ObroriaCloud ObroriaCloud { get; }
        
        public GetTeamRequestHandler(ObroriaCloud obroriaCloud)
        {
            ObroriaCloud = obroriaCloud;
        }

        /// <summary>
        /// Requires a bearer token, then returns the caller's devices as a team of robots.
        /// </summary>
        public void HandleRequest(HttpListenerContext context)
        {
            
            StructuredLogger.Trace("In the /team request handler", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);

            var obroriaCloudUser = ApiUtils.CheckAuthorization(context, ObroriaCloud);
            if (obroriaCloudUser == null) return;

            var devices = ObroriaCloud.DevicesForUser(obroriaCloudUser);
            // The anonymous-object property names become the JSON keys exactly as written, so
            // renaming one changes the wire format. The device sequence is enumerated once, by
            // ToArray.
            ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, new {
                team = new {
                    robots = devices.Select(device => new {
                        robot = new {
                            thingName = device.ThingName,
                            registered = device.IsRegistered,
                            modelNumber = device.ModelNumber
                        },
                        settings = new {
                            friendlyName = device.Name
                        },
                        status = new {
                            lastRun = device.OperationMode
                        },
                        cleaning = new {
                            fanSpeed = device.FanSpeed,
                            returnToDock = device.ReturnToDock,
                            cleanPattern = device.CleanPattern,
                            cleanDuration = device.CleanDuration,
                            cleanTime = device.CleanTime,
                            nextCleanTime = new {
                                time = device.NextScheduledClean
                            },
                            schedule = device.Cleanings ?? new System.Collections.Generic.Dictionary<string, RecurringCleaning>()
                        },
                        power = new {
                            battery = new {
                                level = device.BatteryStatus,
                                percent = device.BatteryLevel
                            }
                        }
                    }).ToArray()
                }
            });
        }
    }

    public class LoginRequestHandler : IHttpRequestHandler
    {
        private readonly IClock _clock;
        private ObroriaCloud ObroriaCloud { get; }

        public LoginRequestHandler(ObroriaCloud obroriaCloud, IClock clock)
        {
            _clock = clock;
            ObroriaCloud = obroriaCloud;
        }

        public void HandleRequest(HttpListenerContext context)
        {
            // Expects a body shaped like {"user":{"username":...,"password":...}}. A missing
            // "user" object leads to a null dereference, which the server reports as 500.
            JObject loginReq = ApiUtils.ReadRequest(context);
            JObject user = (JObject)loginReq["user"];
            
            // The username is used as the email key in ObroriaCloud.
            if (ObroriaCloud.VerifyUserPassword((string) user["username"], (string) user["password"]))
            {
                // On success, three new GUID strings become the access, refresh and ID tokens.
                // They replace any earlier tokens for this user, so older access tokens stop
                // matching.
                string accessToken = Guid.NewGuid().ToString();
                string refreshToken = Guid.NewGuid().ToString();
                string idToken = Guid.NewGuid().ToString();
                // The stored expiry is 3600 seconds after the injected clock's time, the same
                // figure returned as expiresIn; the ID token is stored but not returned.
                var expiresAt = _clock.UtcNow.AddSeconds(3600);
                ObroriaCloud.UpdateUserAccessToken((string) user["username"], accessToken, refreshToken, idToken, expiresAt);
                ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, new
                {
                    accessToken,
                    refreshToken,
                    expiresIn = 3600
                });
            }
            else
            {
                // A wrong password and an unknown user both get 401 with an empty JSON body.
                ApiUtils.SendJsonResponse(context, HttpStatusCode.Unauthorized);
            }
        }
    }

    public class MqttUrlRequestHandler : IHttpRequestHandler
    {
        private readonly ObroriaCloud _obroriaCloud;

        public MqttUrlRequestHandler(ObroriaCloud obroriaCloud)
        {
            _obroriaCloud = obroriaCloud;
        }

        /// <summary>
        /// Each authorized call creates a new connection URL whose password replaces the user's
        /// previous one, so only the latest URL carries the current password.
        /// </summary>
        public void HandleRequest(HttpListenerContext context)
        {
            StructuredLogger.Trace("In the mqtt URL handler", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);

            var obroriaCloudUser = ApiUtils.CheckAuthorization(context, _obroriaCloud);
            if (obroriaCloudUser == null) return;
            
            ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, new {
                mqttUrl = _obroriaCloud.UpdateMqttConnectionUrl(obroriaCloudUser)
            });
        }
    }
}
