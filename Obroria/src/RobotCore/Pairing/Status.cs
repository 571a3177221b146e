/*
 * Pairing outcomes, covering success, cancellation and several distinct failure reasons.
 */
namespace Obroria.RobotCore.Pairing
{
    public enum Status
    {
        ErrorHandled,
        Success,
        NotWhitelisted,
        GetTokenFailed,
        LocalNetworkAccessRequired,
        Cancelled
    }
}
