/*
 * Static facade over a key-value settings store for first-run detection, the last environment
 * used, and the location and camera permission flags. Each property reads or writes the store
 * through AppSettings on every access, while PushNotificationToken lives only in memory.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Obroria.Ui.Models;
using Obroria.RobotCore.Content.Models;

namespace Obroria.Utils
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// When unassigned, AppSettings falls back to CrossSettings.Current; assigning a store
        /// replaces it, and assigning null returns to the plugin default.
        /// </summary>
        private static ISettings _appSettings;

        public static ISettings AppSettings
        {
            get
            {
                return _appSettings == null ? Plugin.Settings.CrossSettings.Current : _appSettings;
            }
            set
            {
                _appSettings = value;
            }
        }

        #region Setting Constants

        private static readonly string AppFirstRunDefault = string.Empty;
        private const string AppFirstRunKey = "AppFirstRun_key";

        private static readonly string LastEnvironmentUsedDefault = string.Empty;
        private const string LastEnvironmentUsedKey = "LastEnvironmentUsed";

        /// <summary>
        /// The default is the text of UnitsOfMeasure.NotSet, so reading an unset value returns that
        /// enum name.
        /// </summary>
        public static readonly string CurrentMeasurmentUnitsDefault = UnitsOfMeasure.NotSet.ToString();
        public const string CurrentMeasurmentUnitsKey = "CurrentMeasurmentUnits_key";

        private static readonly bool CurrentCameraPermissionDontAsk = false;
        private const string CurrentCameraPermissionDontAskKey = "CurrentCamerDontAsk_key";

        private static readonly bool IsLocationPermissionDeniedDefault = false;
        private const string LocationPermissionDeniedKey = "LocationPermissionDenied_key";

        #endregion

        public static bool IsAppFirstRun
        {
            get
            {
                //Checking to see if app first run is the default 'string.Empty'.
                if (string.IsNullOrEmpty(AppSettings.GetValueOrDefault(AppFirstRunKey, AppFirstRunDefault)))
                {
                    // Reading this property has a side effect: the first read stores a non-empty
                    // marker, so it returns true once per store and false on every later read.
                    AppSettings.AddOrUpdateValue(AppFirstRunKey, "Nope");
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static string LastEnvironmentUsed
        {
            get => AppSettings.GetValueOrDefault(LastEnvironmentUsedKey, LastEnvironmentUsedDefault);
            set => AppSettings.AddOrUpdateValue(LastEnvironmentUsedKey, value);
        }

        public static bool IsLocationPermissionDenied
        {
            get => AppSettings.GetValueOrDefault(LocationPermissionDeniedKey, IsLocationPermissionDeniedDefault);
            set => AppSettings.AddOrUpdateValue(LocationPermissionDeniedKey, value);
        }

        /// <summary>
        /// An auto-property held in memory, not in AppSettings, so it starts null in each process.
        /// </summary>
        public static string PushNotificationToken { get; set; }

        public static bool IsNeverShowCameraPermissionSet
        {
            // The store key is the property name itself, not one of the key constants above.
            get => AppSettings.GetValueOrDefault(nameof(IsNeverShowCameraPermissionSet), CurrentCameraPermissionDontAsk);
            set => AppSettings.AddOrUpdateValue(nameof(IsNeverShowCameraPermissionSet), value);
        }
    }
}
