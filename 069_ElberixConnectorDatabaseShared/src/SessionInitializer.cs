/*
 * Opens a session. The server type picks the database language, and the user id is screened when
 * an initialization or cleanup command exists. The connection then opens and runs the
 * initialization command with the id spliced in. A Session wraps the connection with an optional
 * transaction and the cleanup command.
 */
using System;
using System.Data;
using System.Linq;

namespace Elberix.Connector.Database.Shared
{
    using Elberix.Connector.Shared;
    using Elberix.Connector.Shared.DesignTime;
    using Elberix.Connector.Shared.DesignTime.Model;

    public class SessionInitializer<TConfiguration, TRuntimeConfig, TConnection> : ISessionInitializer<TConfiguration, TRuntimeConfig, TConnection>
		where TConfiguration : DatabaseConnectorConfiguration
        where TRuntimeConfig : IRuntimeConfiguration
        where TConnection : IDbConnection
	{
		/// <summary>
		/// Characters that stop the user id from being spliced into command text, including both
		/// quote kinds and the semicolon.
		/// </summary>
		private const string BLOCKED_USER_CHARACTERS = @"""'[]:; |=,+*?<>{}";

		public ISession Connect(IConnectionFactory<TConfiguration, TRuntimeConfig, TConnection> connectionFactory, TConfiguration configuration, TRuntimeConfig runtimeConfig, bool executeInTransaction)
		{
		    DatabaseLanguage dbLanguage;
		    // Unrecognized server types fall through to WELTADOR10.
		    switch (configuration.ServerType)
		    {
                case "MicrosoftSqlServer":
                    dbLanguage = DatabaseLanguage.TSQL; 
                    break;
                case "OracleDatabase":
		            dbLanguage = DatabaseLanguage.PLSQL;
                    break;
                case "OracleDatabaseManaged":
                    dbLanguage = DatabaseLanguage.PLSQL_OracleManaged;
                    break;
                case "WELTADORApplications":
                case "WELTADORApplications9":
                    dbLanguage = DatabaseLanguage.WELTADOR;
                    break;
                default:
                    dbLanguage = DatabaseLanguage.WELTADOR10;
                    break;
            }

            dbLanguage.CommandTimeout = configuration.CommandTimeout;

			var initializationCommand = configuration.InitializationCommand;
			if (!string.IsNullOrWhiteSpace(initializationCommand) || !string.IsNullOrWhiteSpace(configuration.CleanupCommand))
			{
				// Checked before any connection is created, and also when only a cleanup command
				// is set, since the session receives that command too.
				if (runtimeConfig.FlowUserId.Any(c => BLOCKED_USER_CHARACTERS.Contains(c)))
				{
					throw new Exception("Illegal character in User ID. Cannot execute the initialization command.");
				}
			}
			var connection = connectionFactory.CreateConnection(configuration, runtimeConfig);
			try
			{
				connection.Open();

				if (!string.IsNullOrEmpty(initializationCommand))
				{
					using (var cmd = connection.CreateCommand())
					{
						cmd.CommandTimeout = configuration.CommandTimeout;
						// Each occurrence of the prefix character plus userId becomes the id in
						// single quotes, e.g. with prefix @, @userId becomes 'u42'.
						cmd.CommandText = initializationCommand.Replace(dbLanguage.BindVariablePrefixChar + "userId", "'" + runtimeConfig.FlowUserId + "'");
						cmd.ExecuteNonQuery();
					}
				}

			}
			catch (Exception e)
			{
				// Failures while opening or initializing are passed to ErrorTranslator with the
				// language's type.
				ErrorTranslator.TranslateException(dbLanguage.Type, e);
			}
			
			// Without executeInTransaction the session gets a null transaction.
			return new Session(connection, executeInTransaction ? connection.BeginTransaction() : null, configuration.CleanupCommand, dbLanguage);
		}
	}
}
