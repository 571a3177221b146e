/*
 * Requests replenishment authorization for a model and serial number, passing a code challenge and
 * a test-device flag.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.DashReplenishment
{
    public interface IDashReplenishmentAuthorizer
    {
        Task<DashReplenishmentAuthorization> AuthorizeDashReplenishment(string modelNumber, string serialNumber, string codeChallenge, bool isTestDevice);
    }
}
