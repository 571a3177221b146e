/*
 * Contract for reading firmware info from the cloud by thing, by SKU or as the latest of a type,
 * for sending a firmware file to a durable and notifying it, and for stopping a server. Every
 * async call takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Firmware
{
    public interface IFirmwareService
    {
        Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfoFromCloud(string thingName, string version,
            CancellationToken cancellationToken);

        /// <summary>
        /// turnOnApAfterOta defaults to false.
        /// </summary>
        Task<bool> SendFirmwareToDurableAsync(byte[] firmwareFile, CancellationToken cancellationToke,
            bool turnOnApAfterOta = false);

        Task<bool> NotifyDurableOfFirmwareAsync(NotifyFirmwareRequest request, CancellationToken cancellationToken,
            string robotSSID);

        Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfoForSku(string sku, string version,
            CancellationToken cancellationToken);

        Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType,
         CancellationToken cancellationToken);

        void StopServer();
    }
}
