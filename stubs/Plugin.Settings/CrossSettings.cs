// Stand-in for Xam.Plugins.Settings: CrossSettings.Current is an in-memory key/value store, one per file name,
// for the life of the process.
using System;
using System.Collections.Concurrent;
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
        private static readonly Lazy<ISettings> Implementation = new Lazy<ISettings>(() => new SettingsImplementation());

        public static ISettings Current => Implementation.Value;
    }

    public class SettingsImplementation : ISettings
    {
        private readonly ConcurrentDictionary<(string File, string Key), object> _values =
            new ConcurrentDictionary<(string, string), object>();

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value, fileName);

        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value, fileName);

        private T Get<T>(string key, T defaultValue, string fileName) =>
            _values.TryGetValue((fileName, key), out var value) && value is T typed ? typed : defaultValue;

        private bool Set(string key, object value, string fileName)
        {
            _values[(fileName, key)] = value;
            return true;
        }
    }
}
