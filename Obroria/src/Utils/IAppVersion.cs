/*
 * Reports the app's version text, its build number, and both combined as one string.
 */
namespace Obroria.Utils
{
    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
        string GetVersionAndBuild();
    }
}
