/*
 * Reads the full names of two Akavache SQLite blob cache types in a static constructor; the class
 * carries an empty marker attribute.
 */
using System;
using Akavache.Sqlite3;

namespace Obroria.Droid.Cache
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            var forceSqlite3 = typeof(SQLitePersistentBlobCache).FullName;
            var forceSqlite3Enc = typeof(SQLiteEncryptedBlobCache).FullName;
        }
    }

    public class PreserveAttribute : System.Attribute
    {

    }
}
