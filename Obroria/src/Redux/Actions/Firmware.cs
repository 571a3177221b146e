/*
 * Actions for the firmware check and update flow. They cover reading the robot's firmware info,
 * getting a pairing token, downloading the file, sending the update with progress, and the final
 * success or failure. The data each step produced travels in its get-only properties.
 */
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Pairing;
using Obroria.Ui.Pairing.DeviceConnection;
using System.Threading;

namespace Obroria.Redux.Actions.Firmware
{
    /// <summary>
    /// Holds the download result together with the version and file name it belongs to.
    /// </summary>
    public class DownloadAndFirmwareRetrievalComplete : ReduxAction
    {
        public DownloadAndFirmwareRetrievalComplete(DownloadResults firmwareFile, string firmwareVersion, string fileName)
        {
            FirmwareFile = firmwareFile;
            FirmwareVersion = firmwareVersion;
            FileName = fileName;
        }

        public DownloadResults FirmwareFile { get; }

        public string FirmwareVersion { get; }

        public string FileName { get; }
    }

    /// <summary>
    /// Pairs the firmware request with the version being installed.
    /// </summary>
    public class DownloadFirmwareComplete : ReduxAction
    {
        public DownloadFirmwareComplete(NotifyFirmwareRequest firmwareRequest, string firmwareVersion)
        {
            FirmwareRequest = firmwareRequest;
            FirmwareVersion = firmwareVersion;
        }

        public NotifyFirmwareRequest FirmwareRequest { get; }

        public string FirmwareVersion { get; }
    }

    public class Finished : ReduxAction
    {
    }

    public class FirmwareInfoRetrieveFromRobotComplete : ReduxAction
    {
        public FirmwareInfoRetrieveFromRobotComplete(GetRobotInfoResponse robotInfoResponse)
        {
            RobotInfoResponse = robotInfoResponse;
        }

        public GetRobotInfoResponse RobotInfoResponse { get; }
    }

    public class GetFirmwareInfoFromRobot : ReduxAction
    {
    }

    /// <summary>
    /// TimeStamp is nullable, so a token can arrive without one.
    /// </summary>
    public class PairingGetTokenComplete : ReduxAction
    {
        public PairingGetTokenComplete(string token, string thingName, long? timeStamp)
        {
            Token = token;
            ThingName = thingName;
            TimeStamp = timeStamp;
        }

        public string Token { get; }

        public string ThingName { get; }

        public long? TimeStamp { get; }
    }

    public class ShowFirmwareUpdateNeededScreen : ReduxAction
    {
    }

    public class ShowUpdatingFirmwareScreenCommand : ReduxAction
    {
    }

    public class UpdateFirmwareComplete : ReduxAction
    {
    }

    /// <summary>
    /// Acknowledged tells the receiver whether the user has already seen the failure.
    /// </summary>
    public class UpdateFirmwareFailed : ReduxAction
    {
        public UpdateFirmwareFailed(bool acknowledged)
        {
            Acknowledged = acknowledged;
        }

        public bool Acknowledged { get; }
    }

    /// <summary>
    /// Carries the token the update work is given, so the update can be cancelled from outside.
    /// </summary>
    public class UpdateFirmwareRequest : ReduxAction
    {
        public UpdateFirmwareRequest(ModelType modelType, CancellationToken cancelToken)
        {
            ModelType = modelType;
            CancelToken = cancelToken;
        }

        public ModelType ModelType { get; }

        public CancellationToken CancelToken { get; }
    }

    public class UpdateNameComplete : ReduxAction
    {
    }

    /// <summary>
    /// The progress arrives as a string, so it is passed on as given and not as a number.
    /// </summary>
    public class UpdateProgress : ReduxAction
    {
        public UpdateProgress(string progressAmount)
        {
            ProgressAmount = progressAmount;
        }

        public string ProgressAmount { get; }
    }

    /// <summary>
    /// Holds the connection info that was tried together with the reason it failed.
    /// </summary>
    public class WifiConnectionFailed : ReduxAction
    {
        public WifiConnectionFailed(Obroria.RobotCore.Pairing.DurableWifiConnectionInfo durableInfo, DeviceConnectionErrorReason reason)
        {
            DurableInfo = durableInfo;
            Reason = reason;
        }

        public Obroria.RobotCore.Pairing.DurableWifiConnectionInfo DurableInfo { get; }

        public DeviceConnectionErrorReason Reason { get; }
    }
}
