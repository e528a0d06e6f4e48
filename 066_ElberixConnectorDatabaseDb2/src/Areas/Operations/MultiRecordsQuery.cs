/*
 * Runs a query for many rows and hands the open reader to the caller, who owns it and must dispose
 * it; the command is not disposed here.
 */
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Shared;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using System.Threading;
using IBM.Data.DB2.Core;

namespace Elberix.Connector.Database.Db2.Areas.Operations
{
    internal class MultiRecordsQuery : Query
    {
        public MultiRecordsQuery(string commandText) : base(commandText)
        {
        }

        public async Task<DbDataReader> ExecuteAsync(DB2Connection connection, DB2Transaction transaction, IDictionary<string, object> parameters, Db2DatabaseConnectorConfiguration connectorConfiguration, CancellationToken cancellationToken)
        {
            ValidateParameters(parameters);
            var command = connection.CreateCommand();
            command.CommandTimeout = connectorConfiguration.CommandTimeout;
            command.Transaction    = transaction;

            // Validation runs first, so a missing input is reported with the named-parameter
            // message before positional conversion.
            var parameterizedCommand = DatabaseLanguage.CreateWithParameters(command, CommandText, parameters);
            
            command.CommandText = parameterizedCommand.CommandText;

            foreach (ParameterizedCommand.ParameterWrapper parameter in parameterizedCommand.Parameters)
                command.Parameters.Add(parameter.DbParameter);
            
            // SequentialAccess means the caller must read columns in increasing order within each
            // row.
            return await command.ExecuteReaderAsync(CommandBehavior.SequentialAccess, cancellationToken);
        }

        
    }
}
