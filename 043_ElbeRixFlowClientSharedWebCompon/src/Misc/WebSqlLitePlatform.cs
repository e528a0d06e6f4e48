/*
 * Opens a SQLite connection on the file path resolved from an IDiskPath and wraps it for the
 * engine. The connection is already open when it is returned.
 */
using ElbeRix.Flow.Client.NetSQLite.Standard;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

using Microsoft.Data.Sqlite;

using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class WebSqlLitePlatform : ISQLitePlatform
    {
        public async ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath)
        {
            var path = await diskPath.GetPath();
            var connection = new SqliteConnection("Filename=" + path);
            connection.Open();
            // The callback clears the connection pool for this connection's settings, so pooled
            // handles to the file can be released.
            return new NetSQLiteConnection(connection, diskPath, () => SqliteConnection.ClearPool(connection));
        }
    }
}
