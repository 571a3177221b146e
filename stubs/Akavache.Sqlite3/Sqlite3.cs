// Stand-in for Akavache.Sqlite3: the SQLite blob cache types that the Android head names to keep them linked.
namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache
    {
    }

    public class SQLiteEncryptedBlobCache : SQLitePersistentBlobCache
    {
    }
}
