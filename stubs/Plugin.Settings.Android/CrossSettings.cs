// Stand-in for Xam.Plugins.Settings on Android: CrossSettings.Current keeps each value in the app's shared preferences
// (its default file, or the file named), so settings outlive the process as they do on a phone.
using Android.Content;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);

        bool AddOrUpdateValue(string key, bool value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Preferences(fileName).GetString(key, defaultValue);

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
            => bool.TryParse(Preferences(fileName).GetString(key, null), out var value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Preferences(fileName).Edit().PutString(key, value).Commit();

        /// <summary>
        /// The flag is stored as the string "True" or "False", where the plugin writes a boolean
        /// preference.
        /// </summary>
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => AddOrUpdateValue(key, value.ToString(), fileName);

        static ISharedPreferences Preferences(string fileName)
        {
            var context = Android.App.Application.Context;
            return context.GetSharedPreferences(fileName ?? context.PackageName + "_preferences", FileCreationMode.Private);
        }
    }
}
