/*
 * Scans the network for IP and MAC pairs asynchronously and returns the full network information.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.Models;

namespace Obroria.Utils
{
    public interface INetworkScanner
    {
        Task<IEnumerable<IPMacPair>> ScanNetwork();
        FullNetworkInfo GetNetworkInfo();
    }
}
