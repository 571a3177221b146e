/*
 * Saves a robot pairing log given as raw JSON, with cancellation, and deletes stored logs; each
 * returns a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Obroria.Utils
{
    public interface IPairingLogService
    {
        Task<bool> DeleteRobotPairingLogs();
        Task<bool> SaveRobotPairingLog(JRaw rawPairingLog, CancellationToken cancellationToken);
    }
}
