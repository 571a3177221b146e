/*
 * InitializeLocalLogging builds a new NLog configuration from scratch and installs it as the
 * global one. The lowest level comes from the app configuration, with Debug used when none is
 * given or the text cannot be parsed. That level applies to both the file target and the console
 * target, up to Fatal. The file target rolls over by size into the archive folder next to it and
 * keeps only a few archives.
 */
using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Obroria.Utils
{
    /// <summary>
    /// Sets up logging on the phone: a "file" target in the app's data folder (the one debug log
    /// uploads read) and the console.
    /// </summary>
    public static class NLogConfig
    {
        public const string FileTargetName = "file";

        /// <summary>
        /// Older log files move here, beside the current one.
        /// </summary>
        public const string ArchiveFolderName = "Archived";

        public static void InitializeLocalLogging(IAppConfiguration appConfiguration)
        {
            // Default level, used when the configuration gives no level or gives one that NLog
            // rejects.
            var minLevel = LogLevel.Debug;
            var configured = appConfiguration?.GetLogLevel();
            if (!string.IsNullOrEmpty(configured))
            {
                // If FromString throws ArgumentException, the catch swallows it and minLevel stays
                // Debug, so a bad setting never stops logging from starting.
                try
                {
                    minLevel = LogLevel.FromString(configured);
                }
                catch (ArgumentException)
                {
                }
            }

            // Logs go to a "logs" subfolder of LocalApplicationData, and archives go under it in
            // ArchiveFolderName.
            var logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "logs");
            var config = new LoggingConfiguration();
            // The file rolls over once it passes 1,048,576 bytes (1024 * 1024). Rolled files are
            // numbered into app.{#}.log, and two archives are kept, so disk use stays near three
            // files of about 1 MB each. Exceptions are written on a new line after the message.
            var fileTarget = new FileTarget(FileTargetName)
            {
                FileName = Path.Combine(logFolder, "app.log"),
                ArchiveFileName = Path.Combine(logFolder, ArchiveFolderName, "app.{#}.log"),
                ArchiveAboveSize = 1024 * 1024,
                MaxArchiveFiles = 2,
                Layout = "${longdate}|${level:uppercase=true}|${message}${onexception:${newline}${exception:format=tostring}}"
            };
            // The console layout drops the timestamp and keeps only the level and the message.
            var consoleTarget = new ConsoleTarget("console")
            {
                Layout = "${level:uppercase=true}|${message}"
            };
            // Both rules run from minLevel to Fatal. For example, a configured "Warn" drops Trace,
            // Debug and Info from the file and the console alike.
            config.AddRule(minLevel, LogLevel.Fatal, fileTarget);
            config.AddRule(minLevel, LogLevel.Fatal, consoleTarget);
            // Assigning the configuration replaces any earlier one wholesale, so a second call
            // rebuilds the targets from scratch rather than adding to them.
            LogManager.Configuration = config;
        }
    }
}
