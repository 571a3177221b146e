using System;
using System.IO;
using Obroria.FileSystem;
using StructuredLogging;

namespace Obroria.Encryption
{
    /// <summary>
    /// Checks a downloaded firmware file against the SHA-256 the cloud gave for it.
    /// </summary>
    public interface IFileChecksumValidator
    {
        bool IsChecksumValid(IFileSystemService fileSystemService, ICryptoService cryptoService, string firmwareFileName, string sha256);
    }

    public class FileChecksumValidator : IFileChecksumValidator
    {
        /// <summary>
        /// The file is looked for in the firmware folder; a missing file is not valid.
        /// </summary>
        public bool IsChecksumValid(IFileSystemService fileSystemService, ICryptoService cryptoService, string firmwareFileName, string sha256)
        {
            var path = Path.Combine(fileSystemService.GetDocumentsFolder(), RobotCore.Api.Client.DownloadService.FIRMWARE_FOLDER_NAME, firmwareFileName ?? string.Empty);
            if (!File.Exists(path))
            {
                StructuredLogger.Warn($"Firmware file {firmwareFileName} not found for its checksum");
                return false;
            }

            var hash = Convert.ToHexString(cryptoService.Sha256HashData(File.ReadAllBytes(path)));
            return string.Equals(hash, sha256?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
