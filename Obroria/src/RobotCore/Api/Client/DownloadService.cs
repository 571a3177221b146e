/*
 * Downloads firmware files over HTTP into a "firmware" folder under the documents folder and keeps
 * only the current ones there. DownloadFirmwareManifest fetches and parses a JSON manifest.
 * DownloadFirmwareFile starts downloads of its wifi, main and main UI parts and returns the
 * running tasks. DownloadAndRetrieveFirmwareFile fetches one file unless it is already on disk and
 * returns its bytes. Every file path passes through GetPathInFirmwareFolder, and both
 * file-download methods end by deleting the folder's other files through CleanupFirmwareFiles, so
 * callers must await the returned tasks before reading those files.
 */
namespace Obroria.RobotCore.Api.Client
{
    using Obroria.FileSystem;
    using Obroria.RobotCore.Api.Client.Models;
    using Obroria.RobotCore.Firmware;
    using Obroria.Utils;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using StructuredLogging;
    using System.IO;
    using Obroria.VeldeNex;
    using Obroria.RobotCore.Pairing;

    /// <summary>
    /// Carries the complete contents of one firmware file, read from the firmware folder by
    /// DownloadAndRetrieveFirmwareFile.
    /// </summary>
    public class DownloadResults
    {
        public byte[] FileData { get; set; }
    }

    public class DownloadService : IDownloadService
    {
        /// <summary>
        /// Subfolder of the documents folder that holds the downloaded firmware;
        /// CleanupFirmwareFiles deletes anything in it that the current call does not name.
        /// </summary>
        public const string FIRMWARE_FOLDER_NAME = "firmware";
        private const string FIRMWARE_WIFI_PROPERTY_NAME = "wifi";
        private const string FIRMWARE_MAIN_PROPERTY_NAME = "main";

        private const string FIRMWARE_MAIN_UI_PROPERTY_NAME = "main_ui";

        private const string FIRMWARE_URL_PROPERTY_NAME = "url";

        public const string FIRMWARE_ENDPOINT = "connect";
        public IFileSystemService _fileSystemService;
        public IDeviceInfo _deviceInfo;
        private IFirmwareService _firmwareService;
        private readonly IAppStoreForSagas _appStoreForSagas;

        public DownloadService(
            IFileSystemService fileSystemService,
            IDeviceInfo deviceInfo,
            IFirmwareService firmwareService,
            IAppStoreForSagas appStoreForSagas)
        {
            _fileSystemService = fileSystemService;
            _deviceInfo = deviceInfo;
            _firmwareService = firmwareService;
            _appStoreForSagas = appStoreForSagas;
        }

        /// <summary>
        /// Returns the bytes of a single firmware file, downloading it first only when no file of
        /// that name exists in the firmware folder. The URL is used only on that first download, so
        /// a later call with the same file name but a different URL returns the bytes already on
        /// disk.
        /// </summary>
        public DownloadResults DownloadAndRetrieveFirmwareFile(string url, string firmwareFileName)
        {
            var firmwareFolderName = GetFirmwareFolderName();
            var webClient = new WebClient();
            // Names containing ".tgz" take the second branch, which differs only by writing the
            // path to the console; both branches reuse an existing file, read it whole and prune
            // the folder.
            if (!firmwareFileName.Contains(".tgz")) //check if its a wifi or main.
            {
                var fileName = GetPathInFirmwareFolder(firmwareFolderName, firmwareFileName);

                // Existence is checked by name alone, so a file already present is returned as is
                // and is never downloaded again.
                if (!File.Exists(fileName))
                {
                    webClient.DownloadFile(url, fileName);
                }

                //get the bytes for the file
                DownloadResults results;
                // The whole file is loaded into one array sized from the stream length, so memory
                // use equals the file size.
                using (var fileStream = File.OpenRead(fileName))
                {
                    byte[] fileData = new byte[fileStream.Length];
                    fileStream.Read(fileData, 0, (int)fileStream.Length);
                    results = new DownloadResults { FileData = fileData };
                }
                // The two optional arguments stay null here, so only this file survives; files
                // from earlier calls, including those fetched by DownloadFirmwareFile, are
                // deleted.
                CleanupFirmwareFiles(fileName); //make sure we don't have any files inside our firmware folder that are unused

                return results;
            }
            else
            {
                var jsonFileName = GetPathInFirmwareFolder(firmwareFolderName, firmwareFileName);

                Console.WriteLine("JSON from main manifest: " + jsonFileName);
                if (!File.Exists(jsonFileName))
                {
                    webClient.DownloadFile(url, jsonFileName);
                }

                //get the bytes for the file
                DownloadResults results;
                using (var fileStream = File.OpenRead(jsonFileName))
                {
                    byte[] fileData = new byte[fileStream.Length];
                    fileStream.Read(fileData, 0, (int)fileStream.Length);
                    results = new DownloadResults { FileData = fileData };
                }
                CleanupFirmwareFiles(jsonFileName); //make sure we don't have any files inside our firmware folder that are unused

                return results;
            }

        }

        /// <summary>
        /// Fetches the manifest text on every call with no caching, logs the raw JSON and maps it
        /// onto NotifyFirmwareRequest; it writes nothing to the firmware folder.
        /// </summary>
        public async Task<NotifyFirmwareRequest> DownloadFirmwareManifest(string firmwareBinaryUrl)
        {
            var webClient = new WebClient();


            //read the json and return the object
            string jsonResult = await (webClient.DownloadStringTaskAsync(firmwareBinaryUrl));
            Console.WriteLine("JSON from manifest: " + jsonResult);
            var manifest = JsonConvert.DeserializeObject<NotifyFirmwareRequest>(jsonResult);

            return manifest;
        }

        /// <summary>
        /// Downloads all of the firmware files locally
        /// </summary>
        /// <param name="manifest"></param>
        public Task[] DownloadFirmwareFile(NotifyFirmwareRequest manifest)
        {
            // Resolving the folder here creates it if needed before any download writes into it.
            var firmwareFolderName = GetFirmwareFolderName();
            // This first client serves only the wifi download; the main and main UI downloads each
            // get their own client below, because one WebClient cannot run two operations at once
            // and its headers would otherwise carry over.
            var webClient = new WebClient();
            var wifiFirmwareFileName = string.Empty;
            var mainFirmwareFileName = string.Empty;
            var mainUIFirmwareFileName = string.Empty;

            //download in parallel these files
            var tasks = (new List<Task>());
            // A null manifest throws straight away and starts no downloads.
            if (manifest != null)
            {
                // A missing part is only traced and skipped, but a part that is present without a
                // URL throws; downloads already added to the list keep running after that throw.
                if (manifest.Wifi != null)
                {
                    wifiFirmwareFileName = GetPathInFirmwareFolder(firmwareFolderName, manifest.Wifi.FileName);
                    if (manifest.Wifi.Url != null)
                    {
                        // URLs that already carry the access-key query parameter get no explicit
                        // content headers, as ShouldAddHeaders decides.
                        if (ShouldAddHeaders(manifest.Wifi.Url))
                        {
                            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/octet-stream");
                            webClient.Headers.Add(HttpRequestHeader.Accept, "application/octet-stream");
                        }
                        try
                        {
                            // The catch only sees errors raised while starting the download;
                            // failures during the transfer surface later as the task's own
                            // exception when the caller awaits it.
                            tasks.Add(webClient.DownloadFileTaskAsync(manifest.Wifi.Url, wifiFirmwareFileName));
                        }
                        catch (Exception ex)
                        {
                            throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to download wifi file. Message: " + ex.Message + "."));
                        }
                    }
                    else
                    {
                        throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to retrieve the URL for the wifi firmware."));
                    }
                }
                else
                {
                    StructuredLogger.Trace("This manifest does not contain a wifi update.");
                }


                if (manifest.Main != null)
                {
                    mainFirmwareFileName = GetPathInFirmwareFolder(firmwareFolderName, manifest.Main.FileName);
                    if (manifest.Main.Url != null)
                    {
                        // A fresh client so this download can run alongside the wifi one.
                        webClient = new WebClient();
                        if (ShouldAddHeaders(manifest.Main.Url))
                        {
                            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/octet-stream");
                            webClient.Headers.Add(HttpRequestHeader.Accept, "application/octet-stream");
                        }
                        try
                        {
                            tasks.Add(webClient.DownloadFileTaskAsync(manifest.Main.Url, mainFirmwareFileName));
                        }
                        catch (Exception ex)
                        {
                            throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to download main file. Message: " + ex.Message + "."));
                        }
                    }
                    else
                    {
                        throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to retrieve the URL for the wifi firmware."));
                    }
                }
                else
                {
                    StructuredLogger.Trace("This manifest does not contain a main update.");
                }

                if (manifest.MainUi != null)
                {
                    mainUIFirmwareFileName = GetPathInFirmwareFolder(firmwareFolderName, manifest.MainUi.FileName);
                    if (manifest.MainUi.Url != null)
                    {
                        webClient = new WebClient();
                        if (ShouldAddHeaders(manifest.MainUi.Url))
                        {
                            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/octet-stream");
                            webClient.Headers.Add(HttpRequestHeader.Accept, "application/octet-stream");
                        }
                        try
                        {
                            tasks.Add(webClient.DownloadFileTaskAsync(manifest.MainUi.Url, mainUIFirmwareFileName));
                        }
                        catch (Exception ex)
                        {
                            throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to download main UI file. Message: " + ex.Message + "."));
                        }
                    }
                    else
                    {
                        throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to retrieve the URL for the main/ui firmware."));
                    }
                }
                else
                {
                    StructuredLogger.Trace("This manifest does not contain a mainui update.");
                }

                // Cleanup runs while the downloads may still be writing; the three current names
                // are excluded, so their partial files are kept. Example: with no wifi part the
                // wifi name stays empty and the main file's folder is scanned; with neither wifi
                // nor main present nothing is deleted, even when a main UI part exists.
                CleanupFirmwareFiles(wifiFirmwareFileName, mainFirmwareFileName, mainUIFirmwareFileName); //make sure we don't have any files inside our firmware folder that are unused
            }
            else
            {
                throw new FailedToRetrieveFirmwareException(new Exception("Error: Unable to parse firmware manifest. The wifi object was not found"));
            }
            // Holds between zero and three unawaited tasks, one for each present part; the files
            // are complete only after all of them finish.
            return tasks.ToArray();
        }

        /// <summary>
        /// Builds the firmware folder path and creates the directory when absent, so each caller
        /// can write into it immediately.
        /// </summary>
        private string GetFirmwareFolderName()
        {
            var path = Path.Combine(_fileSystemService.GetDocumentsFolder(), FIRMWARE_FOLDER_NAME);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Joins the name onto the folder and rejects any result that resolves outside it. Example:
        /// folder "/docs/firmware" with "main.bin" gives "/docs/firmware/main.bin" and passes;
        /// "../x.bin" resolves to "/docs/x.bin", which lacks the "/docs/firmware/" prefix and
        /// throws. A rooted name makes Path.Combine return that name unchanged, and it fails the
        /// same check.
        /// </summary>
        private static string GetPathInFirmwareFolder(string firmwareFolderName, string fileName)
        {
            var combined = Path.Combine(firmwareFolderName, fileName);
            var folder = Path.GetFullPath(firmwareFolderName);
            // The trailing separator keeps a sibling such as "/docs/firmware2" from matching the
            // "/docs/firmware" prefix.
            var prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? folder
                : folder + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(combined).StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new FailedToRetrieveFirmwareException(new Exception("Error: Invalid firmware file name: " + fileName + "."));
            }

            return combined;
        }

        /// <summary>
        /// Deletes every file in the folder of the first non-empty of the first two arguments whose
        /// file name matches none of the three given names. The comparison uses file names only,
        /// and a null name matches no file.
        /// </summary>
        private void CleanupFirmwareFiles(string currentWifiFirmwareFile, string currentMainFirmwareFile = null, string currentMainUIFirmwarefile = null)
        {
            if (currentWifiFirmwareFile != string.Empty)
            {
                try
                {
                    var fi = new FileInfo(currentWifiFirmwareFile);
                    string path = fi.Directory.FullName;
                    // The query runs lazily inside the foreach, so the directory is listed only
                    // when deletion starts.
                    var filesToDelete = (from item in Directory.GetFiles(path)
                                         where //make sure we don't delete the firmware files we're about to use
                                            Path.GetFileName(item) != Path.GetFileName(currentWifiFirmwareFile)
                                            && Path.GetFileName(item) != Path.GetFileName(currentMainFirmwareFile)
                                            && Path.GetFileName(item) != Path.GetFileName(currentMainUIFirmwarefile)
                                         select item).AsEnumerable();

                    foreach (var file in filesToDelete)
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged, so a failed cleanup never fails the download;
                    // deletion stops at the first file that cannot be removed.
                    StructuredLogger.Error($"Error cleaning up firmware files: {ex}");
                }
            }
            else if (currentMainFirmwareFile != string.Empty)
            {
                try
                {
                    var fi = new FileInfo(currentMainFirmwareFile);
                    string path = fi.Directory.FullName;

                    var filesToDelete = (from item in Directory.GetFiles(path)
                                         where //make sure we don't delete the firmware files we're about to use
                                            Path.GetFileName(item) != Path.GetFileName(currentWifiFirmwareFile)
                                            && Path.GetFileName(item) != Path.GetFileName(currentMainFirmwareFile)
                                            && Path.GetFileName(item) != Path.GetFileName(currentMainUIFirmwarefile)
                                         select item).AsEnumerable();

                    foreach (var file in filesToDelete)
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error cleaning up firmware files: {ex}");
                }
            }
        }

        //Just to make testing easier we should NOT send this request if we are downloading a default 
        //version of the firmware since the platform urls have the headers encoded already (granted, they expire), 
        //but currently this is only used by our QA team for debugging.
        private bool ShouldAddHeaders(string url) => !url.Contains("AWSAccessKeyId");
    }
}
