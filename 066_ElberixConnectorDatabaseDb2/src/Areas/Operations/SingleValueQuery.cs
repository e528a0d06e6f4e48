/*
 * Runs a query and returns the first column of its first row as a DatabaseValue, falling back to a
 * configured default when no row comes back. The command and reader are disposed before the method
 * returns.
 */
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Shared;
using System.Data;
using System.Threading.Tasks;
using System.Threading;
using IBM.Data.DB2.Core;

namespace Elberix.Connector.Database.Db2.Areas.Operations
{
    internal class SingleValueQuery : Query
    {
        /// <summary>
        /// A null default means there is no fallback, so an empty result throws.
        /// </summary>
        protected readonly object DefaultValueOrNull;

        public SingleValueQuery(string commandText, object defaultValueOrNull) : base(commandText) => DefaultValueOrNull = defaultValueOrNull;

        public async Task<DatabaseValue> ExecuteAsync(DB2Connection connection, DB2Transaction transaction, IDictionary<string, object> parameters, Db2DatabaseConnectorConfiguration connectorConfiguration, CancellationToken cancellationToken)
        {
            ValidateParameters(parameters);

            await using (var command = connection.CreateCommand())
            {
                command.CommandTimeout  = connectorConfiguration.CommandTimeout;
                command.Transaction     = transaction;
               

                var parameterizedCommand = DatabaseLanguage.CreateWithParameters(command, CommandText, parameters);
                

                command.CommandText = parameterizedCommand.CommandText;
              
                foreach (var parameter in parameterizedCommand.Parameters)
                    command.Parameters.Add(parameter.DbParameter);


                var anyRows = false;
              
                // SingleResult returns only the first result set, and only its first row is read.
                await using (var reader = await command.ExecuteReaderAsync(CommandBehavior.SingleResult, cancellationToken))
                {
                    object? value = null;
                    Type? type = null;

                    if (await reader.ReadAsync(cancellationToken))
                    {
                        // The value goes through OracleReaderEx.GetDecimalSafeValue, while the
                        // type is the column's declared field type rather than the value's runtime
                        // type.
                        value = OracleReaderEx.GetDecimalSafeValue(reader, 0);
                        type  = reader.GetFieldType(0);
                        anyRows = true;
                    }

                    if (anyRows)
                    {
                        return new DatabaseValue(value, type);
                    }
                }
            }

            // Reached only when no row was read. The default's own runtime type is reported, e.g.
            // 0 gives Int32.
            if (DefaultValueOrNull != null)
            {
                return new DatabaseValue(DefaultValueOrNull, DefaultValueOrNull.GetType());
            }
            else
            {
                throw new Exception("No data found.");
            }
        }
    }
}
