/*
 * Asks the backend for the latest app version. It sends the running app's version and build,
 * combined into one string, with the device OS as the platform, and returns the API's answer
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Utils;

namespace Obroria.AppUpdate
{
    public interface IAppVersionUpdateService
    {
        Task<LatestAppVersion> CheckAppVersionUpdate();
    }

    public class AppVersionUpdateService : IAppVersionUpdateService
    {
        private IObroriaApiClient _obroriaApiClient;
        private IAppVersion _appVersionService;
        private IDeviceInfo _deviceInfo;
        public AppVersionUpdateService(IObroriaApiClient obroriaApiClient, IAppVersion appVersionService, IDeviceInfo deviceInfo)
        {
            _obroriaApiClient = obroriaApiClient;
            _appVersionService = appVersionService;
            _deviceInfo = deviceInfo;
        }

        public async Task<LatestAppVersion> CheckAppVersionUpdate()
        {
            // A missing version service or device info gives empty strings rather than an
            // exception, so the version can end up as " ()".
            var appVersion = _appVersionService?.GetVersion() ?? string.Empty;
            var build = _appVersionService?.GetBuild().ToString() ?? string.Empty;
            // For example, version 2.4.1 with build 310 becomes "2.4.1 (310)".
            appVersion = $"{appVersion} ({build})";

            var os = _deviceInfo?.Os ?? string.Empty;
            var mobileAppVerisonPayload = new MobileAppVersionPayload { Version = appVersion, Platform = os };
            var latestAppVerison = await _obroriaApiClient.GetLatestAppVersion(mobileAppVerisonPayload);

            return latestAppVerison;
        }
    }
}
