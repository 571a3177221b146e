// Stand-in for Mono.Android (Java.Lang.String, Java.Util, Java.Text, Java.Net, Java.Security.Cert, Org.Json,
// Xamarin.Android.Net): the Java library classes the app calls, doing their work through .NET.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Name = language; }
        public Locale(string language, string country) { Name = language + "_" + country; }

        public string Name { get; }
        /// <summary>
        /// Only hyphens become underscores; Java parses the tag and fixes the case, so "EN-us"
        /// gives "en_US" there but "EN_us" here.
        /// </summary>
        public static Locale ForLanguageTag(string languageTag) => new Locale(languageTag.Replace('-', '_'));
        public static Locale Default { get; set; } = new Locale(CultureInfo.CurrentCulture.Name.Replace('-', '_'));
        public override string ToString() => Name;
    }

    public class TimeZone : Java.Lang.Object
    {
        TimeZone(TimeZoneInfo info) { Info = info; }
        internal TimeZoneInfo Info { get; }
        /// <summary>
        /// On Windows this is a Windows zone name, where Java always gives IANA IDs.
        /// </summary>
        public string ID => Info.Id;
        public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);
        public static string[] GetAvailableIDs() => TimeZoneInfo.GetSystemTimeZones().Select(z => z.Id).OrderBy(id => id, StringComparer.Ordinal).ToArray();
    }

    public class Date : Java.Lang.Object
    {
        public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
        public Date(long date) { Time = date; }
        public long Time { get; }
    }
}

namespace Java.Util.Concurrent
{
    public class CancellationException : Java.Lang.IllegalStateException
    {
        public CancellationException(string message) : base(message) { }
    }

    public interface IScheduledExecutorService : IJavaObject { }
}

namespace Java.Text
{
    public class DateFormat : Java.Lang.Object
    {
        readonly string pattern;
        /// <summary>
        /// The pattern is read as a .NET date format string, not in Java's SimpleDateFormat syntax.
        /// </summary>
        internal DateFormat(string pattern) { this.pattern = pattern; }

        // Java formats in the device's time zone.
        public string Format(Java.Util.Date date)
            => TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(date.Time), TimeZoneInfo.Local).ToString(pattern, CultureInfo.CurrentCulture);
    }
}

namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        readonly IPAddress address;
        InetAddress(IPAddress address) { this.address = address; }

        public static InetAddress GetByName(string host)
        {
            try
            {
                // A null host ends in UnknownHostException here, where Java returns a loopback
                // address.
                return new InetAddress(IPAddress.TryParse(host, out var ip) ? ip : Dns.GetHostAddresses(host).First());
            }
            catch (System.Exception e)
            {
                throw new UnknownHostException(host + ": " + e.Message);
            }
        }

        public bool IsReachable(int timeout)
        {
            try
            {
                using var ping = new System.Net.NetworkInformation.Ping();
                return ping.Send(address, timeout).Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (System.Net.NetworkInformation.PingException)
            {
                return false;
            }
        }

        public string CanonicalHostName
        {
            get
            {
                try { return Dns.GetHostEntry(address).HostName; }
                catch (System.Net.Sockets.SocketException) { return address.ToString(); }
            }
        }

        public string HostAddress => address.ToString();
    }

    public class UnknownHostException : Java.IO.IOException
    {
        public UnknownHostException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Security.Cert
{
    public abstract class Certificate : Java.Lang.Object
    {
        protected Certificate(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}

namespace Org.Json
{
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message) { }
    }

    /// <summary>org.json.JSONObject over System.Text.Json's JsonObject.</summary>
    public class JSONObject : Java.Lang.Object
    {
        readonly JsonObject json;

        public JSONObject() { json = new JsonObject(); }

        public JSONObject(string json)
        {
            try
            {
                this.json = JsonNode.Parse(json) as JsonObject ?? throw new JSONException("Value " + json + " cannot be converted to JSONObject");
            }
            catch (System.Text.Json.JsonException e)
            {
                throw new JSONException(e.Message);
            }
        }

        public bool Has(string name) => json.ContainsKey(name);
        public string GetString(string name) => json[name]?.ToString() ?? throw new JSONException("No value for " + name);
        public JSONObject Put(string name, string value) { json[name] = value; return this; }
        public override string ToString() => json.ToJsonString();
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>On the device this hands requests to Java's HttpURLConnection; here .NET's own handler does the work.</summary>
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
