/*
 * Wraps Akavache's LocalMachine blob cache in awaitable Task methods that store, read, remove and
 * clear entries, awaiting each returned observable. The constructor sets the Akavache application
 * name, so it should run before LocalMachine is first used.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using StructuredLogging;

namespace Obroria.Cache
{
	public class Cache : ICache
	{
		public Cache()
		{
			BlobCache.ApplicationName = "Obroria";
		}

		public async Task RemoveObjectAsync(string key)
		{
			await BlobCache.LocalMachine.Invalidate(key).GetAwaiter();
		}

		public async Task<T> GetObjectAsync<T>(string key, Func<T> fallback)
		{
			T result = default(T);

			try
			{
				result = await BlobCache.LocalMachine.GetOrCreateObject(key, fallback).GetAwaiter();
			}
			catch (Exception ex)
			{
				StructuredLogger.Error($"Failed to load cache with exception: {ex}");
				StructuredLogger.Debug("Invoking fallback");
				// If the cache read throws, the fallback is called directly, so the caller still
				// gets a value but nothing is stored under the key.
				result = fallback();
			}

			return result;
		}

		public async Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration, bool persistInDebug = false)
		{
			if (persistInDebug)
			{
				await BlobCache.LocalMachine.InsertObject(key, value, expiration).GetAwaiter();
			} else
			{
				await BlobCache.LocalMachine.InsertObject(key, value, expiration).GetAwaiter();
			}
		}

		public async Task InsertObjectAsync<T>(string key, T value)
		{
			await BlobCache.LocalMachine.InsertObject(key, value).GetAwaiter();
		}

		public async Task DeleteAllAsync()
		{
			await BlobCache.LocalMachine.InvalidateAll().GetAwaiter();
		}

		public void Flush()
		{
			BlobCache.LocalMachine.Flush();
		}
	}
}
