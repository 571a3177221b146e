using System;
using System.Threading.Tasks;

namespace Obroria.Cache
{
    /// <summary>
    /// Cache System
    /// </summary>
    public interface ICache
    {
        /// <summary>
        /// Deletes an object in cache
        /// </summary>
        /// <param name="key">Unique key for object to be stored as</param>
        Task RemoveObjectAsync(string key);

        /// <summary>
        /// Retrieves a cached object
        /// </summary>
        /// <typeparam name="T">Type of object stored in cache</typeparam>
        /// <param name="key">Unique key of object stored in cache</param>
        /// <param name="fallback">Function that returns object to use if cached object is null/invalid</param>
        /// <returns>Cached object or an object created from fallback method</returns>
        Task<T> GetObjectAsync<T>(string key, Func<T> fallback);

        /// <summary>
        /// Insert object into cache with an expiration date
        /// </summary>
        /// <typeparam name="T">Type of object to store in cache</typeparam>
        /// <param name="key">Unique identifier for object to be used when fetching from cache</param>
        /// <param name="value">Object to store in cache</param>
        /// <param name="expiration">Date/time that cache will be invalidated</param>
        /// <param name="persistInDebug">Whether or not we should persist to cache in debug mode</param>
        Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration, bool persistInDebug = false);

        /// <summary>
        /// Insert object into cache
        /// </summary>
        /// <typeparam name="T">Type of object to store in cache</typeparam>
        /// <param name="key">Unique identifier for object to be used when fetching from cache</param>
        /// <param name="value">Object to store in cache</param>
        Task InsertObjectAsync<T>(string key, T value);
        
        /// <summary>
        /// Delete All objects from the cache
        /// </summary>
        Task DeleteAllAsync();

        /// <summary>
        /// Flushes the memory cache to disk
        /// </summary>
        void Flush();
    }
}
