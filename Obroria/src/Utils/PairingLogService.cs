/*
 * Deletes robot pairing log files older than thirty days, and saves new pairing logs as
 * timestamped files. Both work in the folder given by the file system service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Obroria.FileSystem;
using Newtonsoft.Json.Linq;
using StructuredLogging;

namespace Obroria.Utils
{
    public class PairingLogService : IPairingLogService
    {
        private readonly IFileSystemService _fileSystemService;
        
        public PairingLogService(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public async Task<bool> DeleteRobotPairingLogs()
        {
            try
            {
                // The cutoff is thirty days before now in UTC, compared in ticks with each file's
                // UTC creation time; a file created exactly at the cutoff is also deleted.
                DateTime timeNow = DateTime.UtcNow;
                timeNow = timeNow.Subtract(new TimeSpan(30, 0, 0, 0));

                long thirtyDaysBack = timeNow.Ticks;


                string directory = _fileSystemService.GetRobotLogFolder();

                // A missing folder is not an error: nothing is deleted and the method returns
                // true.
                if (Directory.Exists(directory))
                {
                    IEnumerable<string> files = Directory.EnumerateFiles(directory);
                    if (files != null)
                    {
                        StructuredLogger.Debug("There are log files");
                        foreach (var file in files)
                        {
                            timeNow = File.GetCreationTimeUtc(file);
                            long createdOn = timeNow.Ticks;

                            if (thirtyDaysBack >= createdOn)
                            {
                                StructuredLogger.Debug($"Deleting file {file}");
                                await _fileSystemService.DeleteFile(file);
                            }
                            else
                            {
                                StructuredLogger.Debug($"File {file} is not old enough to delete.");
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from a single file, stops the loop and returns
                // false; files already deleted stay deleted.
                StructuredLogger.Warn($"Failed to delete robot logs - {exception}");
                return false;
            }

            return true;
        }

        public async Task<bool> SaveRobotPairingLog(JRaw rawPairingLog, CancellationToken cancellationToken)
        {
            // Names use local time to the whole second, so two saves within the same second build
            // the same path.
            var filePath = _fileSystemService.GetRobotLogFolder() + "/robot_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";

            await _fileSystemService.SaveToFile(filePath, rawPairingLog, cancellationToken);

            // Returns true whenever SaveToFile completes without throwing; an exception from it
            // reaches the caller.
            return true;
        }
    }
}
