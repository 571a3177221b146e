/*
 * Keeps user guides by URL: it registers a download in progress as a task, and looks up a finished
 * guide, its local path, or whether one exists.
 */
using System.Threading.Tasks;
using Obroria.RobotCore.Support;

namespace Obroria.RobotCore
{
    public interface IUserGuideRepository
    {
        Task DownloadingUserGuide(string userGuideUrl, Task<DownloadedUserGuide> userGuideDownloadingTask);
        Task<DownloadedUserGuide> GetDownloadedUserGuideAsync(string userGuideUrl);
        Task<string> GetUserGuidePathAsync(string userGuideUrl);
        bool HasDownloadedUserGuide(string userGuideUrl);
    }
}
