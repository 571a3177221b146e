/*
 * Reports the running PlatformOS, the platform's default font family and its font scale.
 */
namespace Obroria.Utils
{
    public interface IPlatformService
    {
        PlatformOS GetPlatform();
        string GetPlatformDefaultFontFamily();
        float GetPlatformFontScale();
    }

    public enum PlatformOS
    {
        Unknown,
        iOS,
        Android
    }
}
