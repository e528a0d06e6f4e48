/*
 * Points at one SQLite database file and opens a fresh connection to it on each Connect, with a
 * 20-second busy timeout and the shared analyst, whose GetTableName also names tables for the
 * query builder. The constructor creates the file's parent folder when it is missing, except for
 * the special path :memory:. InMemory keeps one such memory connection open inside an
 * InMemorySqliteCrudStore.
 */
using System;
using System.IO;
using BorrowedSqlite;
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    public class SqliteCrudStore : ICrudStore
    {
        static readonly TypeAttributeAnalyst Analyst = new TypeAttributeAnalyst();

        public SqliteCrudStore(string path)
        {
            Path = path;

            if (path != ":memory:")
            {
                var fileInfo = new FileInfo(path);
                var dir = fileInfo.Directory;
                if (!Directory.Exists(dir.FullName))
                {
                    Directory.CreateDirectory(dir.FullName);
                }
            }
        }

        public static InMemorySqliteCrudStore InMemory()
        {
            return new InMemorySqliteCrudStore(new SqliteCrudStore(":memory:").Connect());
        }

        public string Path { get; }

        public ICrudConnection Connect()
        {
            return new SqliteCrudConnection(new SQLiteConnection(Path, Analyst)
            {
                BusyTimeout = TimeSpan.FromSeconds(20)
            }, Analyst.GetTableName);
        }
    }
}
