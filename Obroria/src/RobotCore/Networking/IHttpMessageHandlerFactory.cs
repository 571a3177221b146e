using System.Net.Http;

namespace Obroria.RobotCore.Networking
{
    /// <summary>
    /// Wrapper for configuring a message handler
    /// </summary>
    public interface IHttpMessageHandlerFactory
    {
        /// <summary>
        /// An HttpClient built on the returned handler disposes it along with itself unless told
        /// otherwise.
        /// </summary>
        HttpMessageHandler GetMessageHandler();
    }
}
