using Microsoft.Data.Sqlite;

namespace Elberix.Connector.Service.Core.DbContext
{
    public abstract partial class ConnectorDbContextBase
    {
        /// <summary>
        /// The SQLite connection string with its file made an absolute path (from the working
        /// directory), so the database stays where it was first opened; null or empty stays as it is.
        /// </summary>
        public static string GetRootedSqliteConnectionString(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                return connectionString;
            var builder = new SqliteConnectionStringBuilder(connectionString);
            if (!string.IsNullOrEmpty(builder.DataSource) && builder.DataSource != ":memory:")
                builder.DataSource = Path.GetFullPath(builder.DataSource);
            return builder.ToString();
        }
    }
}
