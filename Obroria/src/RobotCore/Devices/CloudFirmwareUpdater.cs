/*
 * Wraps the API calls for robot firmware over the cloud: it lists language packs, looks up the
 * latest language version, asks for language or general firmware OTA jobs, and polls job status.
 * Polled status is turned into a phase and a percentage by checking the job's status text and its
 * elapsed time. RequestLanguageOta stores its locale, which GetTargetLocale returns afterwards.
 * Until that call it returns an empty string.
 */
using System;
using System.Diagnostics;
using StructuredLogging;
using System.Linq;
using System.Threading.Tasks;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.Utils;

namespace Obroria.RobotCore.Devices
{
    public class CloudFirmwareUpdater : ICloudFirmwareUpdater
    {
        protected readonly IObroriaApi _obroriaApi;
        /// <summary>
        /// Statuses that count as a running job. Contains matches them exactly and is
        /// case-sensitive.
        /// </summary>
        readonly string[] InProgressStatusList = { "IN_PROGRESS", "QUEUED" };
        /// <summary>
        /// TIMED_OUT is also matched earlier in NormalizeOtaStatus and becomes Timeout there, so
        /// through this list it never reaches the Fail branch.
        /// </summary>
        readonly string[] FailedStatusList = { "FAILED", "TIMED_OUT", "REJECTED", "REMOVED", "CANCELED" };

        /// <summary>
        /// Set before the request is sent, so it holds the new locale even when the request then
        /// fails.
        /// </summary>
        string _targetLocale = string.Empty;

        public CloudFirmwareUpdater(IObroriaApi obroriaApi)
        {
            _obroriaApi = obroriaApi;
        }

        public string GetTargetLocale()
        {
            return _targetLocale;
        }
        public async Task<string[]> GetAvailableLanguagePacks(string sku)
        {
            var languages = await _obroriaApi.GetAvailableRobotLanguages(sku);
            return languages;
        }

        public async Task<string> GetLatestLanguageVersion(string sku, string locale)
        {
            var fwInfo = await _obroriaApi.GetLatestFirmwareInfo(sku, FirmwareType.Language.GetDescription(), locale);
            // A null firmware info or a null version gives an empty string rather than null.
            return fwInfo?.firmwareVersion ?? "";
        }

        public async Task<bool> RequestLanguageOta(string thingName, string locale)
        {
            try
            {
                _targetLocale = locale; // Capture the locale so its available for OTA status

                var response = await _obroriaApi.GetLanguageUpdateResponse(new LanguageUpdateRequest()
                {
                    FirmwareType = FirmwareType.Language.GetDescription(),
                    LanguageLocale = locale
                }, thingName);

                StructuredLogger.Info("Cloud OTA requested. Job ID = " + response.Result.Value.JobId);

                // Any exception thrown by the request or by the logging above is logged with its
                // stack trace and turns into false instead of propagating.
                return response.IsSuccess;
            }
            catch (Exception e)
            {
                StructuredLogger.Error("Cloud OTA request failed.");
                StructuredLogger.Error(e.StackTrace);

                return false;
            }
        }

        public async Task<bool> RequestCloudOta(string thingName, string fromVersion, string toVersion, FirmwareType firmwareType, string languageLocale)
        {
            try
            {
                // A null languageLocale is sent as an empty string. As in RequestLanguageOta, any
                // exception becomes a false result.
                var response = await _obroriaApi.GetFirmwareUpdateResponse(new FirmwareUpdateRequest()
                {
                    FromVersion = fromVersion,
                    ToVersion = toVersion,
                    FirmwareType = firmwareType.GetDescription(),
                    LanguageLocale = languageLocale ?? string.Empty
                }, thingName);

                StructuredLogger.Info("Cloud OTA requested. Job ID = " + response.Result.Value.JobId);
                StructuredLogger.Info("Cloud OTA requested. FirmwareType = " + firmwareType.GetDescription());

                return response.IsSuccess;
            }
            catch (Exception e)
            {
                StructuredLogger.Error("Cloud OTA request failed.");
                StructuredLogger.Error(e.StackTrace);

                return false;
            }
        }

        public async Task<ThingFirmwareOtaStatus> GetCloudOtaProgress(string thingName)
        {

            var response = await _obroriaApi.GetFirmwareUpdateStatus(thingName);


            // A null response gives the caller status NONE with an Unknown phase, never null.
            if (response != null)
            {
                // Normalize status
                return NormalizeOtaStatus(response);
            }


            var successfulResponse = new ThingFirmwareOtaStatus
            {
                Status = "NONE",
                Phase = OtaPhaseType.Unknown
            };

            return successfulResponse;
        }

        /// <summary>
        /// Checks the branches in order, comparing the elapsed time from GetElapsedTime against
        /// limits of 15 minutes, 5 minutes and 60 seconds.
        /// </summary>
        ThingFirmwareOtaStatus NormalizeOtaStatus(FirmwareUpdateStatusResponse state)
        {
            var status = new ThingFirmwareOtaStatus
            {
                Date = state.Date,
                JobId = state.JobId,
                Progress = state.Progress,
                Status = string.IsNullOrEmpty(state.Status) ? "NONE" : state.Status,
                Phase = OtaPhaseType.Unknown,
                PercentComplete = -1
            };



            // Progress arrives as text. "42" gives 42, while null, empty or non-numeric text such
            // as "abc" gives -1, meaning unknown.
            var percentageProgress = -1;

            if (!string.IsNullOrEmpty(state.Progress))
            {
                if (!int.TryParse(state.Progress, out percentageProgress))
                {
                    percentageProgress = -1; // Set a default
                }
            }

            status.PercentComplete = percentageProgress;

            StructuredLogger.Debug("AWS JOB Status: " + status.Status);

            // Example: QUEUED at 7 minutes enters here and is set InProgress, then Fail because it
            // has waited 5 minutes or more. QUEUED or IN_PROGRESS at 20 minutes falls to Timeout
            // instead.
            if (InProgressStatusList.Contains(status.Status) && status.GetElapsedTime().TotalMinutes <= 15)
            {
                status.Phase = OtaPhaseType.InProgress;

                if (status.Status == "QUEUED" && status.GetElapsedTime().TotalMinutes >= 5)
                {
                    status.Phase = OtaPhaseType.Fail;
                }
            }
            else if (InProgressStatusList.Contains(status.Status) || status.Status == "TIMED_OUT") // QUEUED or IN_PROGRESS, but greater than time limit
            {
                status.Phase = OtaPhaseType.Timeout;
            }
            else if (status.Status == "SUCCEEDED" && status.GetElapsedTime().TotalSeconds <= 60d) // 0-100%, for a max of 60 seconds of finalizing.
            {
                // SUCCEEDED within its first 60 seconds reports Finalizing at 99%. At 90 seconds
                // the next branch reports Success at 100%.
                status.PercentComplete = 99;
                status.Phase = OtaPhaseType.Finalizing;
            }
            else if (status.Status == "SUCCEEDED")
            {
                status.Phase = OtaPhaseType.Success;
                status.PercentComplete = 100;
            }
            else if (FailedStatusList.Contains(status.Status) && status.GetElapsedTime().TotalMinutes <= 15) // FAILED or other failing status, within 15 min window
            {
                status.Phase = OtaPhaseType.Fail;
            }
            else // Unknown status
            {
                // A failure status older than 15 minutes, such as FAILED at 20 minutes, lands here
                // instead of Fail, as does any status in neither list.
                status.Phase = OtaPhaseType.Unknown;
            }

            return status;
        }

    }
}
