/*
 * Declares calls that hand a token, SSID settings, a certificate and a key to a robot, read its
 * network and device state, and send firmware in chunks with progress polling.
 */
using Obroria.RobotCore.Api.Client.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;


namespace Obroria.RobotCore.Api.Client
{
    public interface IObroriaRobotApiClient
    {
        Task<SendTokenToRobotResponse> SendTokenToRobot(string tokenForRobot);
        /// <summary>
        /// Each timeout defaults to default(TimeSpan), which is TimeSpan.Zero, so an implementation
        /// cannot tell an omitted timeout from an explicit zero.
        /// </summary>
        Task<ApiClientResult<SetSsidResponse>> SetSsid(SetSsidRequest ssidRequestPayload, TimeSpan timeout = default(TimeSpan));
        Task<AvailableNetworkSsids> GetSsidInfo(TimeSpan timeout = default(TimeSpan));
        Task<GetRobotInfoResponse> GetWifiInfo(TimeSpan timeout = default(TimeSpan));
        /// <summary>
        /// The Raw variants return JRaw, the JSON text left unparsed, so the caller does the
        /// interpreting.
        /// </summary>
        Task<JRaw> GetRawDeviceInfo(TimeSpan timeout = default(TimeSpan));
        Task<JRaw> GetRawWifiInfo(TimeSpan timeout = default(TimeSpan));
        Task<JRaw> GetRawDeviceConnectionStatus(TimeSpan timeout = default(TimeSpan));
        /// <summary>
        /// Offset and size are passed as strings, so callers format the numbers themselves.
        /// </summary>
        Task<ApiClientResult<SendFirmwareChunkResponse>> SendFirmwareChunk(string offset, string fileSize, byte[] payload);
        Task<ApiClientResult<NotifyRobotOfFirmwareResponse>> NotifyRobotOfFirmwareFile(object request, bool shouldSkip100 = false, TimeSpan timeout = default(TimeSpan));
        Task<ApiClientResult <FirmwareUpdateProgressResponse>> GetFirmwareUpdateProgress(bool useEngineeringEndpoint = false, TimeSpan timeout = default(TimeSpan));
        Task SendCert(string data);
        Task SendKey(string data);
        Task ConfigRobotApOnAfterOta();
        Task<ApiClientResult<JRaw>> GetPairingLog(TimeSpan timeout = default(TimeSpan));
    }
}
