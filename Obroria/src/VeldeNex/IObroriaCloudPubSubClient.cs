using System.Threading.Tasks;

namespace Obroria.VeldeNex
{
    /// <summary>
    /// The cloud publish/subscribe connection; the navigation saga authenticates it with the stored
    /// token before it shows any device.
    /// </summary>
    public interface IObroriaCloudPubSubClient
    {
        Task AuthenticateWithToken();
    }
}
