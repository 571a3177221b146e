/*
 * Leaves the device country, culture and selected culture to platform subclasses. It builds the
 * language name from the selected culture, and turns a supported language into the stored
 * selection and the current UI culture.
 */
using System.Globalization;
using Obroria.Internationalization.Models;
using Obroria.RobotCore.Internationalization;

namespace Obroria.Internationalization
{
    /// <summary>
    /// The platform supplies the device's country and culture; the app's language choice switches
    /// the selected culture.
    /// </summary>
    public abstract class BaseCultureService : ICultureService
    {
        /// <summary>
        /// Written by SetCultureForLanguage; subclasses can return it from GetSelectedCultureInfo.
        /// </summary>
        protected SelectedCultureInfo _selectedCultureInfo;

        public abstract string GetDeviceCountry();

        public abstract CultureInfo GetCultureInfo();

        public abstract SelectedCultureInfo GetSelectedCultureInfo();

        /// <summary>
        /// The device language as a language name, for example "en-US".
        /// </summary>
        public virtual string GetDeviceLanguage()
        {
            // Uses the selected culture rather than asking the device. LanguageCode "en" and
            // CountryCode "US" give "en-US", and no selection gives null.
            var selected = GetSelectedCultureInfo();
            return selected == null ? null : $"{selected.LanguageCode}-{selected.CountryCode}";
        }

        public virtual void SetCultureForLanguage(SupportedLanguage supportedLanguage)
        {
            // A null language or an empty name changes nothing.
            if (string.IsNullOrEmpty(supportedLanguage?.Name))
                return;
            CultureInfo culture;
            // A name that .NET does not recognise is ignored and the previous selection stays in
            // place.
            try
            {
                culture = new CultureInfo(supportedLanguage.Name);
            }
            catch (CultureNotFoundException)
            {
                return;
            }

            _selectedCultureInfo = new SelectedCultureInfo
            {
                LanguageCode = supportedLanguage.Language,
                CountryCode = supportedLanguage.Region,
                CultureInfo = culture,
                Initialized = true
            };
            // Runs after the selection is stored and sets only the UI culture; CurrentCulture is
            // left unchanged.
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
