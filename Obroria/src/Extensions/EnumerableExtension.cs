/*
 * LINQ helpers for random picks, shuffling, dropping nulls and building a dictionary from
 * key-value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obroria.Extensions
{
    public static class EnumerableExtension
    {
        public static T PickRandom<T>(this IEnumerable<T> source) {
            // Single throws on an empty source, because Take(1) then yields nothing.
            return source.PickRandom(1).Single();
        }

        public static IEnumerable<T> PickRandom<T>(this IEnumerable<T> source, int count)
        {
            return source.Shuffle().Take(count);
        }

        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            // Ordering by fresh GUIDs is deferred, so each enumeration yields a new order;
            // PickRandom with a count above the size returns all elements.
            return source.OrderBy(x => Guid.NewGuid());
        }

        public static IEnumerable<T> Compact<T>(this IEnumerable<T> source)
        {
            return source.Where<T>(e => e != null);
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey,TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            return source.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
