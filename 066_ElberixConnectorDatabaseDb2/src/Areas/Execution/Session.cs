/*
 * Opens Db2 connections for the connector and wraps each one, with an optional transaction, in a
 * Session. Connect builds the connection string, runs an optional initialization command with the
 * flow user id spliced in, and may begin a transaction. The caller then ends the session with
 * Commit, which runs the cleanup command once, or with Rollback, which does not, and disposal
 * releases whatever is still held.
 */
using System;
using System.Data;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Db2.Areas.Operations;
using IBM.Data.DB2.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using System.Data.Common;
using System.Data;

namespace Elberix.Connector.Database.Db2.Areas.Execution;
public class Session : IDisposable
{
    /// <summary>
    /// FlowUserId is pasted between single quotes into the initialization command, so these quote,
    /// bracket, separator and wildcard characters, and space, are refused.
    /// </summary>
    private const string BlockedUserCharacters = "\"'[]:; |=,+*?<>{}";
    private readonly string cleanupCommand;
    private readonly Db2DatabaseConnectorConfiguration connectorConfiguration;

    /// <summary>
    /// Set only after the cleanup command has run, so a failed cleanup can be tried again.
    /// </summary>
    private bool isFinished = false;

    public Session(DB2Connection connection, DB2Transaction transaction, string cleanupCommand, Db2DatabaseConnectorConfiguration connectorConfiguration)
    {
        Transaction = transaction;
        Connection = connection;
        this.cleanupCommand = cleanupCommand;
        this.connectorConfiguration = connectorConfiguration;
    }

    public DB2Transaction Transaction { get; private set; }

    public DB2Connection Connection { get; private set; }

    /// <summary>
    /// The cleanup command runs after the commit, so it is outside the committed transaction.
    /// Afterwards both properties are null and Dispose has nothing left to release.
    /// </summary>
    public void Commit()
    {
        Transaction?.Commit();

        if (!isFinished)
        {
            Finish();
        }

        Connection.Close();

        Transaction = null;
        Connection = null;
    }

    /// <summary>
    /// Rollback skips the cleanup command and nulls only Transaction, so the closed connection is
    /// still released later by Dispose.
    /// </summary>
    public void Rollback()
    {
        Transaction?.Rollback();
        Connection.Close();

        Transaction = null;
    }

    /// <summary>
    /// Does nothing after a successful run, without a cleanup command, or after Commit has cleared
    /// Connection, so it can be called more than once.
    /// </summary>
    public void Finish()
    {
        if (isFinished)
        {
            return;
        }

        if (string.IsNullOrEmpty(cleanupCommand))
        {
            return;
        }

        if (Connection is null)
        {
            return;
        }
        using var command = Connection.CreateCommand();
        command.CommandTimeout = connectorConfiguration.CommandTimeout;
        command.CommandText = cleanupCommand;
        command.ExecuteNonQuery();

        isFinished = true;
    }

    public static Session Connect(Db2DatabaseConnectorConfiguration configuration, RuntimeConfiguration runtimeConfig, bool executeInTransaction)
    {
        var initCommand = configuration.InitializationCommand;

        // FlowUserId is checked only when an initialization or cleanup command is set, and then it
        // must not be null, or IndexOfAny throws.
        if ((!string.IsNullOrWhiteSpace(initCommand) || !string.IsNullOrWhiteSpace(configuration.CleanupCommand)) && runtimeConfig.FlowUserId.IndexOfAny(BlockedUserCharacters.ToCharArray()) >= 0)
        {
            throw new Exception("Illegal character in User ID. Cannot execute the initialization command.");
        }

        var connection = CreateConnection(configuration, runtimeConfig);
        // Until the Session is returned, the connection belongs to this method, so any failure
        // here disposes it before the exception is rethrown.
        try
        {
            connection.Open();

            if (!string.IsNullOrEmpty(initCommand))
            {
                using var command = connection.CreateCommand();
                command.CommandTimeout = configuration.CommandTimeout;
                // Every occurrence of the bind prefix followed by userId becomes the quoted id;
                // with FlowUserId flow42 it becomes 'flow42'.
                command.CommandText = initCommand.Replace(DatabaseLanguage.BindVariablePrefixChar + "userId", "'" + runtimeConfig.FlowUserId + "'");
                command.ExecuteNonQuery();
            }

            // The transaction begins only after the initialization command, so that command runs
            // outside it.
            return new Session(connection, executeInTransaction ? connection.BeginTransaction() : null, configuration.CleanupCommand, configuration);
        }
        catch
        {
            connection.Dispose();
            throw;
        }
    }

    public static DB2Connection CreateConnection(Db2DatabaseConnectorConfiguration config, RuntimeConfiguration runtimeConfig)
    {
        // An override connection string is used exactly as given, ignoring host, port, database
        // and any runtime credentials.
        if (!string.IsNullOrWhiteSpace(config.OverrideConnectionString))
        {
            return new DB2Connection(config.OverrideConnectionString);
        }

        // Runtime User and Password win when they are non-empty; an empty runtime User falls back
        // to config.Username.
        string hostName = config.HostName, username = string.IsNullOrEmpty(runtimeConfig.User) ? config.Username : runtimeConfig.User, 
        password = string.IsNullOrEmpty(runtimeConfig.Password) ? config.Password : runtimeConfig.Password, databaseName = config.DatabaseName;

        int port = config.Port;

        var builder = new DB2ConnectionStringBuilder();

        builder.UserID = username;
        builder.Password = password;
        // Db2 takes host and port together, for example db.local and 50000 give db.local:50000.
        builder.Server = $"{hostName}:{port}";
        builder.Database = databaseName;

        var cs = builder.ConnectionString;

        return new DB2Connection(cs);
    }

    /// <summary>
    /// Because this is an explicit interface implementation, it runs only through IDisposable, for
    /// example from a using statement. A second call finds both properties null and returns.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (Transaction != null)
        {
            Transaction.Dispose();
            Transaction = null;
        }

        if (Connection == null)
        {
            return;
        }

        if (Connection.State == ConnectionState.Open)
        {
            Connection.Close();
        }

        Connection.Dispose();
        Connection = null;
    }
}  
