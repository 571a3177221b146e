/*
 * Lists the devices on the phone's Wi-Fi subnet as IP/MAC pairs, and separately gathers Wi-Fi and
 * DNS details. ScanNetwork depends on InitializeNetwork, which pings every address sharing the
 * phone's first three parts before the ARP table is read. GetNetworkInfo is independent of both:
 * it reads the current Wi-Fi connection and DHCP data and tries two DNS lookups. Any part it
 * cannot get is returned as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.Text.Format;
using Obroria.Models;
using Obroria.Utils;
using Java.Net;
using Application = Android.App.Application;

namespace Obroria.Droid.Utils
{
    public class NetworkScanner : INetworkScanner
    {
        /// <summary>
        /// The sweep runs first so the kernel ARP table holds every neighbour that answered. Each
        /// row of /proc/net/arp after its header becomes one entry of the row's IP address (first
        /// column) and HW address (fourth column).
        /// </summary>
        public async Task<IEnumerable<IPMacPair>> ScanNetwork()
        {
            var ipMacList = new List<IPMacPair>();

            await InitializeNetwork();

            // Nothing catches a read failure here, so unlike errors in InitializeNetwork it
            // reaches the caller.
            var arpList = System.IO.File.ReadAllLines("/proc/net/arp");
            foreach (var oneLine in arpList.Skip(1))
            {
                Console.WriteLine(oneLine);
                // RemoveEmptyEntries collapses the padding spaces between columns, which keeps the
                // column indexes fixed.
                var columns = oneLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                ipMacList.Add(new IPMacPair() { IPAddress = columns[0], MacAddress = columns[3] });
            }

            return ipMacList;
        }

        public FullNetworkInfo GetNetworkInfo()
        {
            // "wifi" is the WifiManager service name. FormatIpAddress turns the packed int address
            // into dotted text.
            var wifiManager = (WifiManager)Application.Context.GetSystemService("wifi");

            // wifi info
            var connectedWifi = wifiManager.ConnectionInfo;
            var connectedWifiAddress = string.Empty;

            if (connectedWifi != null)
            {
                connectedWifiAddress = Formatter.FormatIpAddress(connectedWifi.IpAddress);
            }

            // dhcp info
            var dnsServers = new String[] { };
            
            // Without DHCP info the DNS list stays empty; otherwise it holds Dns1 then Dns2.
            if(wifiManager.DhcpInfo != null)
            {
                dnsServers = new [] {
                Formatter.FormatIpAddress(wifiManager.DhcpInfo.Dns1),
                Formatter.FormatIpAddress(wifiManager.DhcpInfo.Dns2)
            };
            }

            var wifiInterfaceInfo = new InterfaceInfo()
            {
                IPAddress = connectedWifiAddress,
                DNS = dnsServers
            };

            // all the interfaces
            var allInterfaces = new Dictionary<string, InterfaceInfo>
            {
                { "wifi", wifiInterfaceInfo }
            };

            // Each string becomes the resolved name, then " --> ", then each address followed by
            // ", ", e.g. "name --> x, y, ".
            var iotApiHostName = string.Empty;
            var googleDnsHostName = string.Empty;
            try
            {
                var activeIotApiHost = Dns.GetHostEntry("iotapi.example");
                iotApiHostName = activeIotApiHost.HostName;
                if (activeIotApiHost.AddressList.Length > 0)
                {
                    iotApiHostName += " --> ";
                    foreach (var addr in activeIotApiHost.AddressList)
                    {
                        iotApiHostName += addr.ToString() + ", ";
                    }
                }

                // Lookup failures are swallowed. If the first lookup fails, this one never runs
                // and both strings stay empty; if this one fails, the first result is kept.
                var activeGoogleDnsHost = Dns.GetHostEntry("8.8.8.8");
                googleDnsHostName = activeGoogleDnsHost.HostName;
                if (activeGoogleDnsHost.AddressList.Length > 0)
                {
                    googleDnsHostName += " --> ";
                    foreach (var addr in activeGoogleDnsHost.AddressList)
                    {
                        googleDnsHostName += addr.ToString() + ", ";
                    }
                }
            }
            catch (Exception) { }

            // SSID is null when there is no connection info.
            return new FullNetworkInfo
            {
                Interfaces = allInterfaces,
                CurrentlyConnectSSID = connectedWifi != null ? connectedWifi.SSID : null,
                IoTApiHostName = iotApiHostName,
                GoogleDNSHostName = googleDnsHostName
            };
        }

        /// <summary>
        /// The sweep runs on a separate task that is awaited, so the caller's thread is not held. The sweep
        /// probes one address at a time, waiting up to 1000 ms each, so it can take about 255 s.
        /// </summary>
        public async Task InitializeNetwork()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService("connectivity");
            var wifiManager = (WifiManager)Application.Context.GetSystemService("wifi");
            var connPref = connectivityManager.ActiveNetworkInfo;

            var connectedWifi = wifiManager.ConnectionInfo;
            var connectedWifiAddress = string.Empty;

            if (connectedWifi != null)
            {
                connectedWifiAddress = Formatter.FormatIpAddress(connectedWifi.IpAddress);
            }

            try
            {
                // The prefix keeps everything up to and including the last dot, e.g. a.b.c.d gives
                // "a.b.c.". With no Wi-Fi info the address is empty, LastIndexOf gives -1 and the
                // prefix is empty.
                var prefix = connectedWifiAddress.Substring(0, connectedWifiAddress.LastIndexOf(".", StringComparison.Ordinal) + 1);
                // Keyed by canonical host name and only printed below.
                var ipList = new Dictionary<string, string>();
                var t = new Task(() =>
                {
                    // Probes final parts 0 through 254.
                    for (int i = 0; i < 255; i++)
                    {
                        InetAddress inet = InetAddress.GetByName(prefix + i.ToString());
                        var reachable = inet.IsReachable(1000);
                        // The canonical name is looked up for every address, whether it answered
                        // or not.
                        var hostname = inet.CanonicalHostName;
                        if (reachable)
                        {
                            ipList.Add(hostname, "");
                            Console.WriteLine(hostname);
                        }
                    }
                });
                t.Start();
                await t;

                foreach (var ip in ipList)
                {
                    Console.WriteLine(ip);
                }
            }
            catch (Exception ex)
            {
                // Any error, including one from the sweep task that await rethrows, is only
                // printed, so ScanNetwork still goes on to read the ARP table.
                Console.WriteLine(ex);
            }
        }
    }
}
