namespace Obroria.Persistence
{
    /// <summary>
    /// Secure Local Storage
    /// </summary>
    public interface ISecureStorage
    {
        /// <summary>
        /// Retrieve data from the device secure storage for the given key
        /// </summary>
        /// <param name="key">secure key</param>
        string Retrieve(string key);

        /// <summary>
        /// Deletes data from the secure storage using the key
        /// </summary>
        /// <param name="key">secure key</param>
        void Delete(string key);

        /// <summary>
        /// Returns true if the local storage contains the given key
        /// </summary>
        /// <param name="key">secure key</param>
        bool Contains(string key);

        /// <summary>
        /// Store the given data to the secure storage 
        /// </summary>
        /// <param name="key">secure key</param>
        /// <param name="data">data to store</param>
        void Store(string key, string data);
    }
}
