/*
 * Exposes the selected culture and the device's country and language, and switches the culture to
 * match a supported language.
 */
namespace Obroria.Internationalization
{
    public interface ICultureService
    {
        Models.SelectedCultureInfo GetSelectedCultureInfo();

        System.Globalization.CultureInfo GetCultureInfo();

        string GetDeviceCountry();

        string GetDeviceLanguage();

        void SetCultureForLanguage(RobotCore.Internationalization.SupportedLanguage supportedLanguage);

    }
}
