/*
 * Holds a snapshot of network state (connected SSID, per-interface details keyed by name and two
 * host names) and renders it as one diagnostic string.
 */
using System.Collections.Generic;
using System.Text;

namespace Obroria.Models
{
    public class FullNetworkInfo
    {
        public string CurrentlyConnectSSID { get; set; }
        public Dictionary<string, InterfaceInfo> Interfaces { get; set; }

        public string IoTApiHostName { get; set; }
        public string GoogleDNSHostName { get; set; }

        public override string ToString()
        {
            var st = new StringBuilder();
            st.Append($"SSID: {CurrentlyConnectSSID}");
            st.Append($" IoT Host Name: {IoTApiHostName}");
            st.Append($" Google DNS Host Name: {GoogleDNSHostName}");
            // Interfaces must be set before ToString runs; each entry then goes on its own
            // tab-indented line.
            foreach (var i in Interfaces)
            {
                st.Append($"\n\t Interface {i.Key}: {i.Value.ToString()}");
            }
            return st.ToString();
        }
    }
}
