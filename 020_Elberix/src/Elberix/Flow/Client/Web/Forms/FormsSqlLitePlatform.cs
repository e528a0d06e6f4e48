/*
 * Opens SQLite connections for the storage layer. It resolves the disk path asynchronously, opens
 * a connection to it, and wraps the connection with a callback that clears that connection's pool.
 */
using Microsoft.Data.Sqlite;
using ElbeRix.Flow.Client.NetSQLite.Standard;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;

namespace Elberix.Flow.Client.Web.Forms;

public class FormsSqlLitePlatform : ISQLitePlatform
{
  public async ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath)
  {
    var path = await diskPath.GetPath();
    var connection = new SqliteConnection("Data Source=" + path);
    connection.Open();
    return new NetSQLiteConnection(connection, diskPath, () => SqliteConnection.ClearPool(connection));
  }
}
