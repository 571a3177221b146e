using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Realms;
using Realms.Exceptions;
using Obroria.Model;
using StructuredLogging;

namespace Obroria.Persistence
{
    /// <summary>
    /// Every public method opens its own Realm from the stored configuration and disposes it
    /// afterwards. Failures are logged and returned as false, null or default instead of being
    /// thrown.
    /// </summary>
    public class RealmCacheService : ICacheService
    {
        private static string secureStorageKey = "cache.encryptionkey";

        private ISecureStorage _secureStorage;

        private Realm _realm;

        private readonly IMapper _mapper;

        public RealmCacheService(ISecureStorage secureStorage, IMapper mapper)
        {
            _secureStorage = secureStorage;

            try
            {
                // If the file can't be opened, it is deleted and recreated empty, so every cached
                // object is lost.
                _realm = Realm.GetInstance(GetRealmConfig());
            }
            catch (RealmFileAccessErrorException fileAccessEx)
            {
                StructuredLogger.Error($"Error at RealmCacheService with exception: {fileAccessEx}");
                // The realm db is not available which means does not exist or not accessible?
                Realm.DeleteRealm(GetRealmConfig());
                // Building the config again reads the key from secure storage again, or creates a
                // new one if it is gone.
                _realm = Realm.GetInstance(GetRealmConfig());
            }
            _mapper = mapper;
        }

        /// <summary>
        /// Return a realm configuration
        /// </summary>
        private RealmConfiguration GetRealmConfig()
        {
            // A schema change wipes the cache instead of migrating it.
            var config = new RealmConfiguration()
            {
                ShouldDeleteIfMigrationNeeded = true
            };
            // The key is fetched or created on every config build, so each config built here
            // carries the key currently in secure storage.
            config.EncryptionKey = GetEncryptionKey(config);
            return config;
        }

        /// <summary>
        /// Gets encryption key
        /// </summary>
        private byte[] GetEncryptionKey(RealmConfiguration realmConfiguration)
        {
            // Either generate or retrieve encryption key
            byte[] key = null;
            try
            {
                if (_secureStorage.Contains(secureStorageKey))
                {
                    var encKeyBase64 = _secureStorage.Retrieve(secureStorageKey);
                    // A stored value that is not valid base64 throws here. The catch below then
                    // deletes the database and a new key is made.
                    key = Convert.FromBase64String(encKeyBase64);

                    StructuredLogger.Debug("Retrieved encryption key for caching");
                }
            } 
            catch (Exception ex) 
            {
                // If we are getting here that means we 
                // have a db but no encryption key exists anymore most likely 
                // because user has deleted user settings
                // so we will delete the db and create a new encryption key
                Realm.DeleteRealm(realmConfiguration);
                key = null;
                StructuredLogger.Fatal($"Error in {nameof(GetEncryptionKey)}: {ex}");
                StructuredLogger.Debug($"Deleted default DB");
            }

            if (key == null || key.Length == 0)
            {
                // Realm encryption takes a 64-byte key.
                key = new byte[64];
                System.Security.Cryptography.RandomNumberGenerator.Create().GetNonZeroBytes(key);
                var keyAsBase64 = Convert.ToBase64String(key, 0, key.Length);
                // Stored as base64 so that later opens read back the same key.
                _secureStorage.Store(secureStorageKey, keyAsBase64);
                StructuredLogger.Debug($"Created and securely stored encryption key for caching");
            }

            return key;
        }

        /// <summary>
        /// Copies a specific source object to realm object and saves it to realm database.
        /// </summary>
        /// <param name="sourceObject">Source object to map from.</param>
        /// <typeparam name="T">The destination Realm Object type.</typeparam>
        /// <typeparam name="TSource">The source object type.</typeparam>
        /// <returns>True if successful; False otherwise.</returns>
        public bool Save<T, TSource>(TSource sourceObject) where T : RealmObject
        {
            // Realm instances are bound to the thread that opened them, so each call opens its own
            // from the shared config.
            using (Realm realm = Realm.GetInstance(_realm.Config))
            {
                try
                {
                    T realmObject = _mapper.Map<T>(sourceObject);
                    // The true flag updates an object whose primary key already exists, where a
                    // plain add would throw.
                    realm.Write(() => realm.Add(realmObject, true));
                    return true;

                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error at Save<{typeof(T).Name}, {typeof(TSource).Name}>({sourceObject}) from realm cache with exception: {ex}");
                }
            }
            return false;
        }

        /// <summary>
        /// Removes all the objects in db with a specific type.
        /// </summary>
        /// <typeparam name="T">The Realm object type.</typeparam>
        /// <returns>True if successful; False otherwise.</returns>
        public bool RemoveAll<T>() where T : RealmObject
        {
            using (Realm realm = Realm.GetInstance(_realm.Config))
            {
                try
                {
                    realm.Write(() => realm.RemoveAll<T>());
                    return true;
                }
                catch (ArgumentNullException)
                {
                    // An ArgumentNullException counts as nothing to delete and is reported as
                    // success.
                    StructuredLogger.Debug($"No cache to delete for {typeof(T).Name}");
                    return true;
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error at RemoveAll<{typeof(T).Name}>() from realm cache with exception: {ex}");
                }
            }
            return false;
        }

        public bool Clear()
        {
            using (Realm realm = Realm.GetInstance(_realm.Config))
            {
                try
                {
                    // Removes objects of every type, not just one.
                    realm.Write(() => realm.RemoveAll());
                    return true;
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error at RemoveAll() from realm cache with exception: {ex}");
                }
            }
            return false;
        }

        /// <summary>
        /// Finds an object by Realm primary key and removes it from cache.
        /// </summary>
        /// <param name="key">Primary key to look for.</param>
        /// <typeparam name="T">The Realm object type.</typeparam>
        /// <returns>True if successful; False otherwise.</returns>
        public bool Remove<T>(string key) where T : RealmObject
        {
            using (Realm realm = Realm.GetInstance(_realm.Config))
            {
                try
                {
                    // Find returns null when no object has the key. Remove is still called with
                    // it, and any exception is logged and returned as false.
                    realm.Write(() => realm.Remove(realm.Find<T>(key)));
                    return true;
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error at Remove<{typeof(T).Name}>(key: {key}) from realm cache with exception: {ex}");
                }
            }
            return false;
        }

        /// <summary>
        /// Finds an object by Realm primary key and returns it if it's in the database.
        /// </summary>
        /// <param name="key">Primary key to look for.</param>
        /// <typeparam name="T">The Realm object type.</typeparam>
        /// <typeparam name="TDest">The destination object type.</typeparam>
        /// <returns>The destination object; null if not found.</returns>
        public TDest Get<T, TDest>(string key) where T : RealmObject
        {
            using (Realm realm = Realm.GetInstance(_realm.Config))
            {
                try
                {
                    var realmModel = realm.Find<T>(key);
                    if (realmModel == null)
                    {
                        return default(TDest);
                    }
                    else
                    {
                        // Mapping has to happen before the Realm is disposed, because Realm
                        // objects stop being usable once it closes.
                        return _mapper.Map<TDest>(realmModel);
                    }
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error at Get<{typeof(T).Name}>(key: {key}) from realm cache with exception: {ex}");
                }
            }
            return default(TDest);

        }

        /// <summary>
        /// Gets all instances of a realm object.
        /// </summary>
        /// <typeparam name="T">The Realm object type.</typeparam>
        /// <typeparam name="TDest">The destination object type.</typeparam>
        /// <returns>List of TDest; null if not found.</returns>
        public IEnumerable<TDest> GetAll<T, TDest>() where T : RealmObject
        {
            using (Realm realm = Realm.GetInstance(_realm.Config))
            {
                try
                {
                    var all = realm.All<T>().AsEnumerable();
                    if (all == null)
                    {
                        return null;
                    }
                    // ToList maps every object now, while the Realm is still open.
                    return all.Select(o => _mapper.Map<TDest>(o)).ToList();
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error at GetAll<{typeof(T).Name}> from realm cache with exception: {ex}");
                }
            }
            return null;
        }
    }
}
