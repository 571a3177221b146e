using System.Collections.Generic;
using Realms;

namespace Obroria.Persistence
{
    /// <summary>
    /// T is the stored Realm type, and TSource or TDest is the app-side type, so each call maps
    /// between them. Get and Remove take a primary key string. Each Realm type used here must also
    /// be listed in the schema registered by RealmModuleInitializer.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// Save the sourceObject to cache using the destObject
        /// </summary>
        /// <typeparam name="T">The Realm Destination object</typeparam>
        /// <typeparam name="TSource">The Source Object</typeparam>
        /// <param name="sourceObject">The ref Object to save</param>
        bool Save<T, TSource>(TSource sourceObject) where T : RealmObject;

        /// <summary>
        /// Retrieve all objects of type T 
        /// </summary>
        /// <typeparam name="T">Destination Object</typeparam>
        /// <typeparam name="TDest">The return type of object</typeparam>
        /// <returns>The retrieved objects or null</returns>
        IEnumerable<TDest> GetAll<T, TDest>() where T : RealmObject;


        /// <summary>
        /// Returns the item for the given key
        /// </summary>
        /// <typeparam name="T">Destination Object</typeparam>
        /// <typeparam name="TDest">The return type of object</typeparam>
        /// <param name="key">The primary key to query</param>
        TDest Get<T, TDest>(string key) where T : RealmObject;

        /// <summary>
        /// Removes objects for the given T type and key
        /// </summary>
        /// <typeparam name="T">Realm Object to remove</typeparam>
        /// <param name="key">the primary key to query</param>
        bool Remove<T>(string key) where T : RealmObject;

        /// <summary>
        /// Removes all objects of the given T type
        /// </summary>
        /// <typeparam name="T">The Realm Object type to remove</typeparam>
        bool RemoveAll<T>() where T : RealmObject;

        /// <summary>
        /// Clears the data from the cache.  This should be done if the logged in users change
        /// from B2B to B2C or the customer signs out
        /// </summary>
        bool Clear();
    }
}
