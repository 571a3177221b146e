using Android.App;
using Android.Content;
using Obroria.Persistence;

namespace Obroria.Droid.Storage
{
    /// <summary>
    /// Keeps the app's secrets in its private shared preferences, which no other app can read.
    /// </summary>
    public class SecureStorage : ISecureStorage
    {
        private const string PreferencesName = "obroria_secure_storage";

        private readonly ISharedPreferences _preferences =
            Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        public string Retrieve(string key) => _preferences.GetString(key, null);

        public void Delete(string key) => _preferences.Edit().Remove(key).Commit();

        public bool Contains(string key) => _preferences.Contains(key);

        public void Store(string key, string data) => _preferences.Edit().PutString(key, data).Commit();
    }
}
