/*
 * Firmware download contract in which the manifest call yields the NotifyFirmwareRequest that
 * DownloadFirmwareFile takes, and the file download returns tasks for the caller to await.
 */
using Obroria.RobotCore.Api.Client.Models;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Api.Client
{
    public interface IDownloadService
    {
        Task[] DownloadFirmwareFile(NotifyFirmwareRequest manifest);
        DownloadResults DownloadAndRetrieveFirmwareFile(string url, string firmwareFileName);
        Task<NotifyFirmwareRequest> DownloadFirmwareManifest(string firmwareBinaryUrl);
    }
}
