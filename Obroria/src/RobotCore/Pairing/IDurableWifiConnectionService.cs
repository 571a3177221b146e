using System.Threading.Tasks;
using Obroria.Ui.Pairing;
using Obroria.RobotCore.Wizard;

namespace Obroria.RobotCore.Pairing
{
    /// <summary>
    /// previousConnectionResult is optional, so a first attempt can leave it null.
    /// </summary>
    public interface IDurableWifiConnectionService
    {
        /// <summary>
        /// Attempts to connect to the durables that is still broadcasting its SSID.
        /// The durable is considered connected only after the phone is authenticated.
        /// Authentication can be either automatic (if authentication worked the last time) or prompt for credentials.
        /// </summary>
        Task<DurableWifiConnectionResult> ConnectToDurablesWifi(DurableWifiConnectionInfo durableInfo, PairingType pairingType,
            DurableWifiConnectionResult previousConnectionResult = null);
        /// <summary>
        /// Lets callers check for a running attempt before starting another or calling
        /// CancelConnection.
        /// </summary>
        bool IsConnectionInProgress();

        /// <summary>
        /// Cancels the connection to the durable if in progress.
        /// </summary>
        bool CancelConnection();
    }
}
