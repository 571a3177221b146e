/*
 * Holds one interface's IP address and DNS servers and formats them on a single line.
 */
using System.Text;

namespace Obroria.Models
{
    public class InterfaceInfo
    {
        public string IPAddress { get; set; }
        public string[] DNS { get; set; }

        public override string ToString()
        {
            var st = new StringBuilder();
            st.Append($"IP: {IPAddress}");
            // DNS must be non-null; entries are numbered from 0.
            for (var i = 0; i < DNS.Length; i++)
            {
                st.Append($" DNS {i}: {DNS[i]}");
            }
            return st.ToString();
        }
    }
}
