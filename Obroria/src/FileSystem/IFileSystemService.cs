using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Obroria.FileSystem
{
    /// <summary>
    /// Folder getters return full paths, and file methods take a full path including the file name.
    /// SaveToFile takes JRaw, so the JSON text arrives already serialized and is passed as is.
    /// ReadFromFile gives null for a missing file, so check for null before parsing.
    /// </summary>
    public interface IFileSystemService
    {
        /// <summary>
        /// Get a path to the documents folder.
        /// </summary>
        /// <returns>a full path to the documents folder</returns>
        string GetDocumentsFolder();

        /// <summary>
        /// Get a path to the robot log folder. 
        /// </summary>
        /// <returns>a full path to the Robot Log folder</returns>
        string GetRobotLogFolder();

        /// <summary>
        /// Get the path to the temp application cache folder.
        /// </summary>
        /// <returns>the cache folder path</returns>
        string GetTempCacheFolder();

        /// <summary>
        /// Get the path to the user guides folder.
        /// </summary>
        /// <returns>the user guides folder path</returns>
        string GetUserGuidesFolder();

        /// <summary>
        /// Save JSON data to a file
        /// </summary>
        /// <param name="fileNameAndPath">the file to be saved</param>
        /// <param name="data">the data</param>
        /// <returns>A Task</returns>
        Task SaveToFile(string fileNameAndPath, JRaw data, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Reads the contents of a file.
        /// </summary>
        /// <param name="fileNameAndPath">The file name and path.</param>
		/// <param name="cancellationToken">cancellation optional</param>
		/// <returns>file contents as a string; or null if not exists</returns>
        Task<string> ReadFromFile(string fileNameAndPath, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete a file
        /// </summary>
        /// <param name="fileNameAndPath">the fully qualified file name and path</param>
		/// <param name="cancellationToken">cancellation optional</param>
        Task DeleteFile(string fileNameAndPath, CancellationToken cancellationToken = default(CancellationToken));
    }
}
