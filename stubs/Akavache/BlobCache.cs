// Stand-in for Akavache: BlobCache.LocalMachine is an in-memory key/value blob store with expiry; objects are
// stored as JSON, so what is read back is a copy of what was written.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    public interface IBlobCache : IDisposable
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);

        /// <summary>Fails with KeyNotFoundException when the key is missing or expired.</summary>
        IObservable<byte[]> Get(string key);

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();

        IObservable<Unit> Flush();
    }

    public static class BlobCache
    {
        public static string ApplicationName { get; set; }

        /// <summary>
        /// In memory here, so every entry is lost when the process ends, unlike Akavache, where
        /// LocalMachine is a persistent SQLite-backed cache on disk.
        /// </summary>
        public static IBlobCache LocalMachine { get; set; } = new InMemoryBlobCache();
    }

    public class InMemoryBlobCache : IBlobCache
    {
        private readonly ConcurrentDictionary<string, (byte[] Data, DateTimeOffset? ExpiresAt)> _entries =
            new ConcurrentDictionary<string, (byte[], DateTimeOffset?)>();

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            _entries[key] = (data, absoluteExpiration);
            return Observable.Return(Unit.Default);
        }

        public IObservable<byte[]> Get(string key)
        {
            if (_entries.TryGetValue(key, out var entry))
            {
                if (entry.ExpiresAt == null || entry.ExpiresAt > DateTimeOffset.Now) return Observable.Return(entry.Data);
                _entries.TryRemove(key, out _);
            }
            return Observable.Throw<byte[]>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }

        public IObservable<Unit> Invalidate(string key)
        {
            _entries.TryRemove(key, out _);
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAll()
        {
            _entries.Clear();
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Does nothing in this stub, whereas Akavache's persistent caches write pending changes to
        /// disk on flush.
        /// </summary>
        public IObservable<Unit> Flush() => Observable.Return(Unit.Default);

        public void Dispose()
        {
        }
    }

    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null) =>
            blobCache.Insert(key, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)), absoluteExpiration);

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, TimeSpan expiration) =>
            blobCache.InsertObject(key, value, DateTimeOffset.Now + expiration);

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key) =>
            blobCache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data)));

        /// <summary>On a miss the fetched value is stored and returned.</summary>
        public static IObservable<T> GetOrCreateObject<T>(this IBlobCache blobCache, string key, Func<T> fetchFunc, DateTimeOffset? absoluteExpiration = null) =>
            blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ =>
            {
                var value = fetchFunc();
                return blobCache.InsertObject(key, value, absoluteExpiration).Select(__ => value);
            });
    }
}
