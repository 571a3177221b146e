using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.RobotCore.Support;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using System.Reactive.Subjects;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Tracks user guide downloads by url. Each url gets one subject that holds the guide once its
    /// download task has finished.
    /// </summary>
    public class UserGuideRepository : ReactiveObject, IUserGuideRepository
    {
        private Dictionary<string, ISubject<DownloadedUserGuide>> _downloadedUserGuides = new Dictionary<string, ISubject<DownloadedUserGuide>>();
 
        /// <summary>
        /// Registers a task that will eventually download a user guide, or if already registered this does nothing
        ///
        /// Use this method when you have an active background task to perform the download.
        /// </summary>
        /// <param name="userGuideUrl">The url of the user guide to be downloaded</param>
        /// <param name="userGuideDownloadingTask">A task that will download the user guide</param>
        public async Task DownloadingUserGuide(string userGuideUrl, Task<DownloadedUserGuide> userGuideDownloadingTask)
        {
            ISubject<DownloadedUserGuide> userGuideSubject;
            if (!_downloadedUserGuides.TryGetValue(userGuideUrl, out userGuideSubject))
            {
                // A replay buffer of one lets callers that ask after the download has finished
                // still get the guide.
                userGuideSubject = new ReplaySubject<DownloadedUserGuide>(1);
                _downloadedUserGuides[userGuideUrl] = userGuideSubject;
            }

            // A failed download is only logged. The subject gets no value, so
            // HasDownloadedUserGuide stays false and awaiting callers keep waiting unless a later
            // registration for the url delivers a guide.
            try
            {
                var userGuide = await userGuideDownloadingTask;
                userGuideSubject.OnNext(userGuide);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"{ex}");
            }
        }

        public async Task<DownloadedUserGuide> GetDownloadedUserGuideAsync(string userGuideUrl)
        {
            if (userGuideUrl == null)
            {
                throw new ArgumentNullException(nameof(userGuideUrl));
            }
            
            // Only urls registered through DownloadingUserGuide are known; any other url throws
            // instead of waiting.
            if (!_downloadedUserGuides.TryGetValue(userGuideUrl, out var userGuideSubject))
            {
                throw new ArgumentException("Unknown user guide url: " + userGuideUrl, nameof(userGuideUrl));
            }

            // Returns at once if the guide is already held, otherwise when the download completes.
            var userGuide = await userGuideSubject.FirstAsync();

            return userGuide;
        }
        
        public async Task<string> GetUserGuidePathAsync(string userGuideUrl)
        {
            var userGuide =  await GetDownloadedUserGuideAsync(userGuideUrl);

            return userGuide.FilePath ?? string.Empty;
        }

        public bool HasDownloadedUserGuide(string userGuideUrl)
        {
            // A null url throws from the dictionary lookup.
            if (!_downloadedUserGuides.TryGetValue(userGuideUrl, out var subject))
            {
                return false;
            }

            return subject.HasValue();
        }
    }
}
