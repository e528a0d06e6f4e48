/*
 * Opens a fresh connection for each call and disposes it when the call ends, so no connection or
 * session state carries over from one query to the next. Both public methods go through Run and
 * differ only in how the prepared command is executed. Open picks the ADO.NET provider by database
 * type and builds its connection string through Login. CreateCommand leaves binding to the
 * DatabaseLanguage chosen for the same type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;

namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// Runs ad-hoc queries of a database connector: opens a connection for the parameters' database, runs
    /// the initialization command (its userId bind variable takes the Flow user), the query with its values
    /// bound, then the cleanup command.
    /// </summary>
    public static class DatabaseConnectorTask
    {
        /// <summary>
        /// The table is filled while the command and connection are still open, so it stays usable
        /// after both are disposed.
        /// </summary>
        public static DataTable ExecuteAdHocQuery(string query, DatabaseConnectionParameters parameters, Dictionary<string, object> values, string flowUserId, string accessToken)
        {
            return Run(query, parameters, values, flowUserId, accessToken, command =>
            {
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            });
        }

        public static object ExecuteAdHocSingleValueQuery(string query, DatabaseConnectionParameters parameters, Dictionary<string, object> values, string flowUserId, string accessToken)
        {
            // ExecuteScalar gives the first column of the first row. An empty result gives null
            // and a database NULL gives DBNull, so the caller has to tell the two apart.
            return Run(query, parameters, values, flowUserId, accessToken, command => command.ExecuteScalar());
        }

        /// <summary>
        /// The language is looked up before the connection opens, so every type gets a dialect, but
        /// Open still throws NotSupportedException for types it has no branch for. The finally
        /// block runs the cleanup command before execute's result is returned.
        /// </summary>
        private static T Run<T>(string query, DatabaseConnectionParameters parameters, Dictionary<string, object> values, string flowUserId, string accessToken, Func<IDbCommand, T> execute)
        {
            var language = DatabaseLanguage.GetLanguage(parameters.Type);
            // Initialization and cleanup get only this dictionary, so the caller's values are
            // never bound into them, and any bind variable they use other than userId stays
            // unbound.
            var userValues = new Dictionary<string, object> { { "userId", flowUserId } };
            using (var connection = Open(parameters, accessToken))
            {
                // The initialization command runs outside the try, so if it throws, the cleanup
                // command does not run; the using block still disposes the connection.
                RunCommand(connection, language, parameters.InitializationCommand, userValues, parameters.CommandTimeout);
                try
                {
                    using (var command = CreateCommand(connection, language, query, values, parameters.CommandTimeout))
                    {
                        return execute(command);
                    }
                }
                finally
                {
                    // This runs whether the query succeeded or threw. An exception thrown here
                    // replaces the query's own exception, as with any finally block.
                    RunCommand(connection, language, parameters.CleanupCommand, userValues, parameters.CommandTimeout);
                }
            }
        }

        private static void RunCommand(IDbConnection connection, DatabaseLanguage language, string commandText, Dictionary<string, object> values, int? timeout)
        {
            // Null, empty or whitespace-only text means that step is not configured, and nothing
            // is sent to the database.
            if (string.IsNullOrWhiteSpace(commandText))
            {
                return;
            }
            using (var command = CreateCommand(connection, language, commandText, values, timeout))
            {
                command.ExecuteNonQuery();
            }
        }

        private static IDbCommand CreateCommand(IDbConnection connection, DatabaseLanguage language, string commandText, Dictionary<string, object> values, int? timeout)
        {
            var command = connection.CreateCommand();
            command.CommandText = commandText;
            if (timeout != null)
            {
                command.CommandTimeout = timeout.Value;
            }
            language.AddParameters(command, values);
            return command;
        }

        private static IDbConnection Open(DatabaseConnectionParameters parameters, string accessToken)
        {
            IDbConnection connection;
            switch (parameters.Type)
            {
                case DatabaseType.MicrosoftSqlServer:
                    // The instance is parsed as a complete connection string. Only pooling and,
                    // when given, the connect timeout in seconds are set on top of it.
                    var sql = new SqlConnectionStringBuilder(parameters.Instance) { Pooling = parameters.Pool };
                    if (parameters.ConnectionTimeout != null)
                        sql.ConnectTimeout = parameters.ConnectionTimeout.Value;
                    var sqlConnection = new SqlConnection(Login(sql, parameters, "User ID", "Password"));
                    // With OpenID login, Login adds no user or password, and the caller's access
                    // token authenticates instead.
                    if (parameters.UseOpenIdLogin)
                        sqlConnection.AccessToken = accessToken;
                    connection = sqlConnection;
                    break;
                case DatabaseType.OracleDatabaseManaged:
                case DatabaseType.OracleFlow:
                    // Both Oracle types use this client with the instance as data source.
                    // ConnectionTimeout is not applied here.
                    var oracle = new OracleConnectionStringBuilder { DataSource = parameters.Instance, Pooling = parameters.Pool };
                    connection = new OracleConnection(Login(oracle, parameters, "User ID", "Password"));
                    break;
                case DatabaseType.OracleDatabaseOleDb:
                    var oleDb = new OleDbConnectionStringBuilder { Provider = "OraOLEDB.Oracle", DataSource = parameters.Instance };
                    connection = new OleDbConnection(Login(oleDb, parameters, "User ID", "Password"));
                    break;
                default:
                    // Postgres, IBMDB2i, the WELTADOR types and the other types without a branch
                    // fail here, before any connection is opened.
                    throw new NotSupportedException($"No driver for database type '{parameters.Type}' is installed");
            }
            connection.Open();
            return connection;
        }

        private static string Login(System.Data.Common.DbConnectionStringBuilder builder, DatabaseConnectionParameters parameters, string userKey, string passwordKey)
        {
            // Credentials go into the connection string only for password login with a non-empty
            // user name. Otherwise the builder keeps whatever login it already holds, which for
            // SQL Server is any login in the instance string. For example, UserName app adds User
            // ID=app together with the password.
            if (!parameters.UseOpenIdLogin && !string.IsNullOrEmpty(parameters.UserName))
            {
                builder[userKey] = parameters.UserName;
                builder[passwordKey] = parameters.Password;
            }
            return builder.ConnectionString;
        }
    }
}
