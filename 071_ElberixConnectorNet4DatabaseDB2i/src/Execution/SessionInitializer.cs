/*
 * Opens a DB2 for i connection for a flow, optionally runs a configured initialization command
 * with the flow's user ID substituted in, and wraps the open connection in a Session. The user ID
 * is checked against a set of blocked characters before the connection is created. On any failure
 * after creation, the connection is disposed and the error rethrown, with DB2 errors rewrapped so
 * their detail text is kept.
 */
using System;
using System.Linq;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Model;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Execution
{
    public class SessionInitializer
    {
        /// <summary>
        /// Any of these characters in the flow user ID stops the call before a connection exists,
        /// since the ID is later spliced into command text between single quotes.
        /// </summary>
        private const string BLOCKED_USER_CHARACTERS = @"""'[]:; |=,+*?<>{}";

        public static ISession Connect(ConnectionFactory connectionFactory, Db2ISeriesConnectorConfiguration configuration, DB2iSeriesDatabaseRuntimeConfiguration runtimeConfig, bool executeInTransaction)
        {

            DatabaseLanguage language = DatabaseLanguage.DB2iSeries;
            language.CommandTimeout = configuration.CommandTimeout;

            // Prepare connection
            var initializationCommand = configuration.InitializationCommand;
            if (!String.IsNullOrWhiteSpace(initializationCommand) || !String.IsNullOrWhiteSpace(configuration.CleanupCommand))
            {
                // The check runs when either command is configured, though only the initialization
                // command is rewritten here; for example, an ID of ab;c throws.
                if (runtimeConfig.FlowUserId.Any(c => BLOCKED_USER_CHARACTERS.Contains(c)))
                {
                    throw new Exception("Illegal character in User ID. Cannot execute the initialization command.");
                }
            }
            var connection = connectionFactory.CreateConnection(configuration, runtimeConfig);

            // Execute initialization command
            try
            {
                connection.Open();

                if (!string.IsNullOrEmpty(initializationCommand))
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandTimeout = configuration.CommandTimeout;
                        // Every :userId occurrence becomes the quoted ID, so with ID ABC the text
                        // SET X = :userId becomes SET X = 'ABC'.
                        command.CommandText = initializationCommand.Replace(":userId", "'" + runtimeConfig.FlowUserId + "'");
                        command.ExecuteNonQuery();
                    }
                }

                // From here the Session holds the connection; a transaction is begun only when
                // requested, otherwise null is passed.
                return new Session(connection, executeInTransaction ? connection.BeginTransaction() : null, configuration.CleanupCommand, language);
            }
            catch (IBM.Data.DB2.iSeries.iDB2Exception e)
            {
                // The connection is disposed before rethrowing so a failed open or command does
                // not leave it behind, and MessageDetails is appended to the message.
                connection.Dispose();
                throw new Exception(e.Message + ": " + e.MessageDetails, e);
            }
            catch (Exception)
            {
                connection.Dispose();
                throw;
            }
        }
    }
}
