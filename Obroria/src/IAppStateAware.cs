/*
 * Receives notice when the application resumes or goes to sleep.
 */
namespace Obroria
{
    public interface IAppStateAware
    {
        void OnResumeApplicationAsync();

        void OnSleepApplicationAsync();
    }
}
