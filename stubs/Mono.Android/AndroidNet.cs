// Stand-in for Mono.Android (Android.Net, Android.Net.Wifi, Android.Locations, Android.Provider): the phone's
// network stack as the app sees it. The phone starts on its home Wi-Fi; a request for a named Wi-Fi network joins
// it (the phone is in range of what it is asked to join), and releasing the last request that holds it goes back
// home. Each change is broadcast as android.net.conn.CONNECTIVITY_CHANGE to the registered receivers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        // As Java's, it leaves the unreserved marks !'()* as they are (EscapeDataString escapes them).
        public static string Encode(string s) => s == null ? null : System.Uri.EscapeDataString(s)
            .Replace("%21", "!").Replace("%27", "'").Replace("%28", "(").Replace("%29", ")").Replace("%2A", "*");
        public override string ToString() => text;

        public sealed class Builder : Java.Lang.Object
        {
            string scheme, authority;
            readonly List<string> path = new List<string>();
            public Builder Scheme(string scheme) { this.scheme = scheme; return this; }
            public Builder Authority(string authority) { this.authority = authority; return this; }
            public Builder AppendPath(string newSegment) { path.Add(newSegment); return this; }
            /// <summary>
            /// Segments are joined as given, with no escaping; Android's AppendPath encodes each
            /// segment.
            /// </summary>
            public Uri Build() => new Uri(scheme + "://" + authority + string.Concat(path.Select(p => "/" + p)));
        }
    }

    public class Network : Java.Lang.Object
    {
        internal Network(int netId) { NetId = netId; }
        internal int NetId { get; }
        public override string ToString() => NetId.ToString();
    }

    public class NetworkCapabilities : Java.Lang.Object { }
    public class LinkProperties : Java.Lang.Object { }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected) { IsConnected = connected; }
        public bool IsConnected { get; }
    }

    public enum TransportType { Cellular = 0, Wifi = 1 }

    public class NetworkSpecifier : Java.Lang.Object { }

    public class NetworkRequest : Java.Lang.Object
    {
        internal List<TransportType> Transports { get; } = new List<TransportType>();
        internal NetworkSpecifier Specifier { get; set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly NetworkRequest request = new NetworkRequest();
            public Builder AddTransportType(TransportType transportType) { request.Transports.Add(transportType); return this; }
            public Builder SetNetworkSpecifier(NetworkSpecifier networkSpecifier) { request.Specifier = networkSpecifier; return this; }
            public NetworkRequest Build() => request;
        }
    }

    public class DhcpInfo : Java.Lang.Object
    {
        public int Dns1;
        public int Dns2;
        public int Gateway;
        public int IpAddress;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        readonly Dictionary<NetworkCallback, Network> requests = new Dictionary<NetworkCallback, Network>();
        Network bound;

        Wifi.WifiManager Wifi => (Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService);

        /// <summary>
        /// Only Wi-Fi counts here: with no Wi-Fi network joined there is no active network, and any
        /// active one is reported as connected; Android can also report a cellular network.
        /// </summary>
        public Network ActiveNetwork => Wifi.ConnectionInfo.NetworkId >= 0 ? new Network(Wifi.ConnectionInfo.NetworkId) : null;
        public NetworkInfo ActiveNetworkInfo => ActiveNetwork == null ? null : new NetworkInfo(true);
        public Network BoundNetworkForProcess => bound;

        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback) => RequestNetwork(request, networkCallback, 0);

        /// <summary>
        /// The timeout and transport types are ignored, OnUnavailable and OnLost are never called,
        /// and OnAvailable runs on a thread-pool task; a named network is joined at once, without
        /// the approval prompt Android shows for a specifier request.
        /// </summary>
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback, int timeoutMs)
        {
            var ssid = (request.Specifier as Wifi.WifiNetworkSpecifier)?.Ssid;
            Network network;
            lock (requests)
                requests[networkCallback] = network = new Network(ssid == null ? Wifi.ConnectionInfo.NetworkId : Wifi.Join(ssid));
            Task.Run(() => networkCallback.OnAvailable(network));
            if (ssid != null)
                Broadcast();
        }

        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
            bool had;
            Network network;
            lock (requests)
                had = requests.Remove(networkCallback, out network);
            if (!had)
                throw new Java.Lang.IllegalArgumentException("NetworkCallback was not registered");
            // The phone takes a moment to leave the requested network and rejoin its own, unless a request still holds it.
            Task.Delay(500).ContinueWith(_ =>
            {
                bool left;
                lock (requests)
                    left = !requests.Values.Any(n => n.NetId == network.NetId) && Wifi.LeaveRequested();
                if (left)
                    Broadcast();
            });
        }

        /// <summary>
        /// Binding only records the network and always returns true; no traffic is routed through
        /// it.
        /// </summary>
        public bool BindProcessToNetwork(Network network)
        {
            bound = network;
            return true;
        }

        public static bool SetProcessDefaultNetwork(Network network)
            => ((ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService)).BindProcessToNetwork(network);

        internal static void Broadcast()
            => (Android.App.Application.Context as Android.App.Application)?.SendBroadcast(new Android.Content.Intent(ConnectivityAction));

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network) { }
            public virtual void OnLost(Network network) { }
            public virtual void OnLosing(Network network, int maxMsToLive) { }
            public virtual void OnUnavailable() { }
            public virtual void OnBlockedStatusChanged(Network network, bool blocked) { }
            public virtual void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities) { }
            public virtual void OnLinkPropertiesChanged(Network network, LinkProperties linkProperties) { }
        }
    }
}

namespace Android.Net.Wifi
{
    public enum SupplicantState { Disconnected, Scanning, Associating, Associated, Completed }

    public class WifiInfo : Java.Lang.Object
    {
        public string SSID { get; internal set; }
        public SupplicantState SupplicantState { get; internal set; }
        public int NetworkId { get; internal set; }
        public int IpAddress { get; internal set; }
    }

    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid;
        public string PreSharedKey;
        public int NetworkId = -1;
    }

    public class WifiNetworkSpecifier : NetworkSpecifier
    {
        internal string Ssid { get; private set; }
        internal string Passphrase { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly WifiNetworkSpecifier specifier = new WifiNetworkSpecifier();
            public Builder SetSsid(string ssid) { specifier.Ssid = ssid; return this; }
            public Builder SetWpa2Passphrase(string passphrase) { specifier.Passphrase = passphrase; return this; }
            public WifiNetworkSpecifier Build() => specifier;
        }
    }

    /// <summary>The phone's Wi-Fi: its saved networks and the one it is on (SSIDs are quoted, as Android shows them).</summary>
    public class WifiManager : Java.Lang.Object
    {
        const string Home = "\"AndroidWifi\"";
        readonly List<WifiConfiguration> configured = new List<WifiConfiguration>();
        readonly WifiInfo info = new WifiInfo();
        int nextId;
        string requested;

        public WifiManager()
        {
            EnableNetwork(AddNetwork(new WifiConfiguration { Ssid = Home }), true);
        }

        public bool IsWifiEnabled => true;
        public WifiInfo ConnectionInfo => info;
        public IList<WifiConfiguration> ConfiguredNetworks => configured.ToList();
        /// <summary>
        /// The DHCP values are all taken from the phone's own address, so DNS and gateway equal it.
        /// </summary>
        public DhcpInfo DhcpInfo => new DhcpInfo { Dns1 = info.IpAddress, Dns2 = 0, Gateway = info.IpAddress, IpAddress = info.IpAddress };

        public int AddNetwork(WifiConfiguration config)
        {
            config.NetworkId = nextId++;
            configured.Add(config);
            return config.NetworkId;
        }

        public bool RemoveNetwork(int netId)
        {
            if (netId == info.NetworkId)
                Disconnect();
            return configured.RemoveAll(c => c.NetworkId == netId) > 0;
        }

        /// <summary>
        /// The saved key is not checked, and connecting is immediate and always ends in the
        /// Completed state.
        /// </summary>
        public bool EnableNetwork(int netId, bool attemptConnect)
        {
            var config = configured.FirstOrDefault(c => c.NetworkId == netId);
            if (config == null)
                return false;
            if (attemptConnect)
            {
                info.SSID = config.Ssid;
                info.NetworkId = netId;
                info.SupplicantState = SupplicantState.Completed;
                info.IpAddress = 0x0100007f; // 127.0.0.1, little-endian as Android gives it
                ConnectivityManager.Broadcast();
            }
            return true;
        }

        public bool Disconnect()
        {
            info.SSID = "<unknown ssid>";
            info.NetworkId = -1;
            info.SupplicantState = SupplicantState.Disconnected;
            info.IpAddress = 0;
            ConnectivityManager.Broadcast();
            return true;
        }

        public bool Reconnect() => EnableNetwork(configured.FirstOrDefault(c => c.Ssid == Home)?.NetworkId ?? -1, true);

        internal int Join(string ssid)
        {
            lock (configured)
                return JoinLocked(ssid);
        }

        int JoinLocked(string ssid)
        {
            var quoted = "\"" + ssid + "\"";
            var config = configured.FirstOrDefault(c => c.Ssid == quoted);
            var id = config?.NetworkId ?? AddNetwork(new WifiConfiguration { Ssid = quoted });
            requested = quoted;
            info.SSID = quoted;
            info.NetworkId = id;
            info.SupplicantState = SupplicantState.Completed;
            info.IpAddress = 0x0100007f;
            return id;
        }

        internal bool LeaveRequested()
        {
            lock (configured)
                return LeaveRequestedLocked();
        }

        bool LeaveRequestedLocked()
        {
            if (requested == null)
                return false;
            configured.RemoveAll(c => c.Ssid == requested);
            requested = null;
            var home = configured.First(c => c.Ssid == Home);
            info.SSID = Home;
            info.NetworkId = home.NetworkId;
            return true;
        }
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        /// <summary>
        /// Every provider name reports enabled, whatever its settings.
        /// </summary>
        public bool IsProviderEnabled(string provider) => true;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
