/*
 * Pairs one IP address with one MAC address, both stored as strings.
 */
namespace Obroria.Models
{
    public class IPMacPair
    {
        public string IPAddress { get; set; }
        public string MacAddress { get; set; }
    }
}
