using Obroria.FileSystem;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Support;
using StructuredLogging;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Downloads user-guide PDFs into the user guides folder, naming each file after its guide's
    /// URL. A download still running for a URL is shared by later requests for it; finished ones
    /// are also recorded in IUserGuideRepository.
    /// </summary>
    public class UserGuideCacher : IUserGuideCacher
    {
        private readonly IObroriaApi _api;
        private readonly IFileSystemService _fileSystemService;
        private readonly IUserGuideRepository _userGuideRepository;
        private readonly Dictionary<string, Task<DownloadedUserGuide>> _downloadsByUrl = new Dictionary<string, Task<DownloadedUserGuide>>();
        public string TempDirectory = string.Empty;
        public string UserGuidesDirectory = string.Empty;

        public UserGuideCacher(IObroriaApi api, 
            IUserGuideRepository userGuideRepository, 
            IFileSystemService fileSystemService)
        {
            _api = api;
            _userGuideRepository = userGuideRepository;
            _fileSystemService = fileSystemService;

            // The folder paths are read once here, while the folders themselves are created on
            // each download.
            TempDirectory = fileSystemService.GetTempCacheFolder();
            UserGuidesDirectory = fileSystemService.GetUserGuidesFolder();
        }

        public async Task CacheUserGuidesAsync(string sku, List<ProductDetailsUserGuide> userGuides)
        {
            // To kick off all the requests in parallel, we can't do anything inside of this .Select() that requires an await statement.  
            var downloadTasks = userGuides.Select(productDocument =>
            {
                lock (_downloadsByUrl)
                {
                    if (_userGuideRepository.HasDownloadedUserGuide(productDocument.Url))
                    {
                        return _userGuideRepository.GetDownloadedUserGuideAsync(productDocument.Url);
                    }

                    // The repository knows only finished downloads: one still running for the URL
                    // is shared, and only a failed one is started again.
                    if (_downloadsByUrl.TryGetValue(productDocument.Url, out var running) && !running.IsFaulted)
                    {
                        return running;
                    }

                    var task = DownloadUserGuideAsync(productDocument);

                    // Records the in-flight task under its URL before returning it, so the checks
                    // above can find it when the same URL is requested later.
                    _downloadsByUrl[productDocument.Url] = task;
                    _userGuideRepository.DownloadingUserGuide(productDocument.Url, task);

                    return task;
                }
            });

            var userGuidesWithFilePaths = await Task.WhenAll(downloadTasks);
        }

        private string SanitizeFileName(string userGuideUrl)
        {
            var invalidCharacters = Path
                .GetInvalidFileNameChars()
                .Concat(new[] { ':', '?', '&', '=' })
                .ToArray();

            var result = string.Join("_", userGuideUrl.Split(invalidCharacters));

            return result;
        }

        /// <param name="userGuideUrl">Will be sanitized before creating a temp file path for the User Guide Pdf from. </param>
        private string TempPathForUserGuide(string userGuideUrl)
        {
            var fileName = SanitizeFileName(userGuideUrl);

            return Path.Combine(TempDirectory, fileName + ".pdf");
        }

        /// <param name="userGuideUrl">Will be sanitized before creating a final file path for the User Guide Pdf</param>
        private string PathForUserGuide(string userGuideUrl)
        {
            var fileName = SanitizeFileName(userGuideUrl);

            return Path.Combine(
                UserGuidesDirectory,
                fileName + ".pdf");
        }

        private async Task<DownloadedUserGuide> DownloadUserGuideAsync(ProductDetailsUserGuide userGuide)
        {
            try
            {
                if (!Directory.Exists(TempDirectory))
                {
                    Directory.CreateDirectory(TempDirectory);
                }

                if (!Directory.Exists(UserGuidesDirectory))
                {
                    Directory.CreateDirectory(UserGuidesDirectory);
                }

                var userGuideFinalPath = PathForUserGuide(userGuide.Url);

                // An existing file at the final path counts as cached and is not downloaded again.
                if (!File.Exists(userGuideFinalPath))
                {
                    var getUserGuide = await _api.GetUserGuide(userGuide.Url);

                    // An error answer's body is not the guide, and kept at the final path it would
                    // count as cached for good.
                    if (!getUserGuide.IsSuccess)
                    {
                        throw new System.Net.Http.HttpRequestException($"The user guide request answered {getUserGuide.StatusCode}");
                    }

                    using (var userGuideStream = getUserGuide.Result.Value)
                    {
                        // The PDF is written to the temp folder and moved only after the copy
                        // finishes, so the final path never holds a partial file.
                        var userGuideTempPath = TempPathForUserGuide(userGuide.Url);

                        using (var writeFileStream = File.OpenWrite(userGuideTempPath))
                        {
                            await userGuideStream.CopyToAsync(writeFileStream);
                        }

                        File.Move(userGuideTempPath, userGuideFinalPath);
                    }
                }

                var downloadedUserGuide = new DownloadedUserGuide(userGuide.Name, userGuide.Url, userGuideFinalPath);

                return downloadedUserGuide;
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and rethrown, so the caller never receives an empty
                // DownloadedUserGuide.
                StructuredLogger.Error($"Error while downloading user guide from {userGuide.Url}: {ex}");
                throw;
            }
        }
    }
}
