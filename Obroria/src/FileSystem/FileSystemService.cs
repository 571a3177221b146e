/*
 * Resolves the app's folders under the personal data folder or the temp folder, creating each one
 * on every request, and does simple text file reads, writes and deletes. Every folder getter
 * passes through Folder, which creates the directory and returns the path unchanged.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Obroria.FileSystem
{
    /// <summary>
    /// The app's folders under its private data folder; each is created when first asked for.
    /// </summary>
    public class FileSystemService : IFileSystemService
    {
        /// <summary>
        /// Environment.SpecialFolder.Personal is the root that the log and user guide folders are
        /// built under.
        /// </summary>
        public string GetDocumentsFolder() => Folder(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

        public string GetRobotLogFolder() => Folder(Path.Combine(GetDocumentsFolder(), "robot_logs"));

        /// <summary>
        /// Lives under the system temp path rather than the documents folder.
        /// </summary>
        public string GetTempCacheFolder() => Folder(Path.Combine(Path.GetTempPath(), "obroria_cache"));

        public string GetUserGuidesFolder() => Folder(Path.Combine(GetDocumentsFolder(), "user_guides"));

        /// <summary>
        /// Creates the target's parent folder first so the write cannot fail on a missing
        /// directory, then writes the raw JSON text; null data writes an empty file.
        /// </summary>
        public async Task SaveToFile(string fileNameAndPath, JRaw data, CancellationToken cancellationToken = default(CancellationToken))
        {
            Folder(Path.GetDirectoryName(fileNameAndPath));
            await File.WriteAllTextAsync(fileNameAndPath, data?.ToString() ?? string.Empty, cancellationToken);
        }

        public Task<string> ReadFromFile(string fileNameAndPath, CancellationToken cancellationToken = default(CancellationToken))
            => File.ReadAllTextAsync(fileNameAndPath, cancellationToken);

        /// <summary>
        /// Cancellation is checked once before any work. A file that does not exist is treated as
        /// already deleted, so the call completes without error.
        /// </summary>
        public Task DeleteFile(string fileNameAndPath, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (File.Exists(fileNameAndPath))
                File.Delete(fileNameAndPath);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null or empty path is returned as is with nothing created. This covers a bare file
        /// name such as "a.json", whose directory name is empty. Directory.CreateDirectory does
        /// nothing when the folder already exists.
        /// </summary>
        private static string Folder(string path)
        {
            if (!string.IsNullOrEmpty(path))
                Directory.CreateDirectory(path);
            return path;
        }
    }
}
