using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog.Targets;
using Obroria.FileSystem;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Models;
using StructuredLogging;

namespace Obroria.Utils
{
    public interface IDebugLogUploader
    {
        Task<DebugLogResult> UploadDebugLog();
    }

    /// <summary>
    /// Uploads the app's log files (the NLog "file" target and its archives) and the pairing logs
    /// the robots left. The result is the app logs' upload, with the link to them.
    /// </summary>
    public class DebugLogUploader : IDebugLogUploader
    {
        private readonly IObroriaApi _obroriaApi;
        private readonly IFileSystemService _fileSystemService;
        private readonly FileTarget _fileTarget;

        public DebugLogUploader(IObroriaApi obroriaApi, IFileSystemService fileSystemService, FileTarget fileTarget)
        {
            _obroriaApi = obroriaApi;
            _fileSystemService = fileSystemService;
            _fileTarget = fileTarget;
        }

        public async Task<DebugLogResult> UploadDebugLog()
        {
            NLog.LogManager.Flush();
            var mobileResult = await _obroriaApi.LogMobileFiles(AppLogFiles(), CancellationToken.None);

            try
            {
                var robotLogFolder = _fileSystemService.GetRobotLogFolder();
                if (Directory.Exists(robotLogFolder))
                    await _obroriaApi.LogRobotFiles(Directory.GetFiles(robotLogFolder), CancellationToken.None);
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"Robot logs could not be uploaded: {ex.Message}");
            }

            return mobileResult;
        }

        /// <summary>
        /// The current log file last, so that its link is the one reported.
        /// </summary>
        private string[] AppLogFiles()
        {
            var logFile = _fileTarget?.FileName?.Render(NLog.LogEventInfo.CreateNullEvent());
            if (string.IsNullOrEmpty(logFile))
                return new string[0];
            var archiveFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(logFile)), NLogConfig.ArchiveFolderName);
            var archives = Directory.Exists(archiveFolder) ? Directory.GetFiles(archiveFolder) : new string[0];
            return archives.Append(logFile).ToArray();
        }
    }
}
