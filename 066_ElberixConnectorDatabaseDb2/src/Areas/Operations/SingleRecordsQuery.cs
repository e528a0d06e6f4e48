/*
 * Runs a query expected to give one row and returns the reader already positioned on that row, or
 * throws "No data found." when there is none.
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
    internal class SingleRecordsQuery : Query
    {
        public SingleRecordsQuery(string commandText) : base(commandText)
        {
        }

        public async Task<DbDataReader> ExecuteAsync(DB2Connection connection, DB2Transaction transaction, IDictionary<string, object> parameters, Db2DatabaseConnectorConfiguration connectorConfiguration, CancellationToken cancellationToken)
        {
            ValidateParameters(parameters);
            var command = connection.CreateCommand();
            command.CommandTimeout = connectorConfiguration.CommandTimeout;
            command.Transaction    = transaction;

            var parameterizedCommand = DatabaseLanguage.CreateWithParameters(command, CommandText, parameters);
            

            command.CommandText = parameterizedCommand.CommandText;

            foreach (ParameterizedCommand.ParameterWrapper parameter in parameterizedCommand.Parameters)
                command.Parameters.Add(parameter.DbParameter);

            // SingleRow lets the provider fetch at most one row.
            var reader = await command.ExecuteReaderAsync(CommandBehavior.SingleRow, cancellationToken);

            // The row is read here, so callers use the reader's values directly; calling Read
            // again would move past the row and return false.
            if (await reader.ReadAsync(cancellationToken))
            {
                return reader;
            }
            else
            {
                // The reader is released before throwing, because the caller never receives it.
                await reader.DisposeAsync();
                await reader.CloseAsync();

                throw new Exception("No data found.");
            }
        }
    }
}
