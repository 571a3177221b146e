// Stand-in for Realm (Realm .NET database): an in-memory object store, one per RealmConfiguration path,
// shared by every Realm instance opened on that configuration for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Realms.Exceptions;

namespace Realms
{
    public class RealmConfiguration
    {
        public RealmConfiguration(string optionalPath = null)
        {
            DatabasePath = optionalPath ?? "default.realm";
        }

        public string DatabasePath { get; }

        public byte[] EncryptionKey { get; set; }

        public bool ShouldDeleteIfMigrationNeeded { get; set; }
    }

    public sealed class Realm : IDisposable
    {
        private sealed class Store
        {
            public byte[] Key;
            public readonly Dictionary<Type, List<RealmObject>> Tables = new Dictionary<Type, List<RealmObject>>();
        }

        private static readonly Dictionary<string, Store> Stores = new Dictionary<string, Store>();
        private readonly Store _store;

        private Realm(RealmConfiguration config, Store store)
        {
            Config = config;
            _store = store;
        }

        public RealmConfiguration Config { get; }

        /// <summary>Opens the store of the configuration's path; a store made with another key cannot be opened.</summary>
        public static Realm GetInstance(RealmConfiguration config = null)
        {
            config = config ?? new RealmConfiguration();
            lock (Stores)
            {
                if (!Stores.TryGetValue(config.DatabasePath, out var store))
                {
                    Stores[config.DatabasePath] = store = new Store { Key = config.EncryptionKey };
                }
                else if (!(store.Key ?? Array.Empty<byte>()).SequenceEqual(config.EncryptionKey ?? Array.Empty<byte>()))
                {
                    throw new RealmFileAccessErrorException($"Unable to open a realm at path '{config.DatabasePath}': decryption failed.");
                }
                return new Realm(config, store);
            }
        }

        public static void DeleteRealm(RealmConfiguration configuration)
        {
            lock (Stores)
            {
                Stores.Remove(configuration.DatabasePath);
            }
        }

        /// <summary>
        /// Changes made by the action before it throws are kept here, whereas real Realm runs it in
        /// a transaction that is rolled back on an exception.
        /// </summary>
        public void Write(Action action)
        {
            lock (_store)
            {
                action();
            }
        }

        /// <summary>With update, an object whose primary key is already stored replaces it; without, that throws.</summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            // Adding works here outside Write, whereas real Realm throws unless a write
            // transaction is open.
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            lock (_store)
            {
                var table = Table(obj.GetType());
                var key = PrimaryKey(obj.GetType());
                var index = key == null
                    ? table.IndexOf(obj)
                    : table.FindIndex(o => Equals(key.GetValue(o), key.GetValue(obj)));
                if (index < 0)
                {
                    table.Add(obj);
                }
                else if (key != null && !update && !ReferenceEquals(table[index], obj))
                {
                    throw new RealmDuplicatePrimaryKeyValueException($"A {obj.GetType().Name} with primary key '{key.GetValue(obj)}' already exists.");
                }
                else
                {
                    table[index] = obj;
                }
                return obj;
            }
        }

        public T Find<T>(string primaryKey) where T : RealmObject
        {
            var key = PrimaryKey(typeof(T)) ?? throw new InvalidOperationException($"{typeof(T).Name} has no primary key.");
            lock (_store)
            {
                return (T)Table(typeof(T)).FirstOrDefault(o => Equals(key.GetValue(o), primaryKey));
            }
        }

        /// <summary>A snapshot of the stored objects of type T.</summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (_store)
            {
                return Table(typeof(T)).Cast<T>().ToList().AsQueryable();
            }
        }

        public void Remove(RealmObject obj)
        {
            // Removal also works here outside Write, whereas real Realm needs an open write
            // transaction.
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            lock (_store)
            {
                if (!Table(obj.GetType()).Remove(obj)) throw new ArgumentException("The object is not managed by this realm.", nameof(obj));
            }
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            lock (_store)
            {
                Table(typeof(T)).Clear();
            }
        }

        public void RemoveAll()
        {
            lock (_store)
            {
                _store.Tables.Clear();
            }
        }

        /// <summary>
        /// Nothing is released here, whereas a disposed real Realm instance can no longer be used.
        /// </summary>
        public void Dispose()
        {
        }

        private List<RealmObject> Table(Type type)
        {
            if (!_store.Tables.TryGetValue(type, out var table)) _store.Tables[type] = table = new List<RealmObject>();
            return table;
        }

        private static PropertyInfo PrimaryKey(Type type) =>
            type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute)));
    }

    /// <summary>Base of stored classes. Its get-only lists are filled on construction, as the weaver does.</summary>
    public abstract class RealmObject
    {
        protected RealmObject()
        {
            Weaving.ListInitializer.FillLists(this);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }
}

namespace Realms.Weaving
{
    /// <summary>Gives each get-only IList&lt;T&gt; auto-property of a RealmObject an empty list.</summary>
    public static class ListInitializer
    {
        public static void FillLists(object obj)
        {
            foreach (var property in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var type = property.PropertyType;
                if (property.CanWrite || !type.IsGenericType || type.GetGenericTypeDefinition() != typeof(IList<>)) continue;
                var field = property.DeclaringType.GetField($"<{property.Name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null && field.GetValue(obj) == null)
                {
                    field.SetValue(obj, Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments())));
                }
            }
        }
    }
}

namespace Realms.Schema
{
    public static class RealmSchema
    {
        private static readonly HashSet<Type> DefaultTypes = new HashSet<Type>();

        /// <summary>
        /// The types are only recorded and nothing here reads them, whereas real Realm limits the
        /// default schema to them.
        /// </summary>
        public static void AddDefaultTypes(IEnumerable<Type> types)
        {
            DefaultTypes.UnionWith(types);
        }
    }
}

namespace Realms.Exceptions
{
    public class RealmException : Exception
    {
        public RealmException(string message) : base(message)
        {
        }
    }

    public class RealmFileAccessErrorException : RealmException
    {
        public RealmFileAccessErrorException(string message) : base(message)
        {
        }
    }

    public class RealmDuplicatePrimaryKeyValueException : RealmException
    {
        public RealmDuplicatePrimaryKeyValueException(string message) : base(message)
        {
        }
    }
}
