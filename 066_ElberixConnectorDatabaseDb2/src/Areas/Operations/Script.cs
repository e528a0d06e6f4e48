/*
 * Runs a non-query DB2 statement whose variables prefixed out_ return values. ExecuteAsync checks
 * inputs, adds placeholder entries for outputs, converts to positional parameters and executes. It
 * then reads the output parameters back under their names without out_. ExecuteLooped repeats this
 * for each input set.
 */
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Shared;
using System.Data;
using System.Threading;
using IBM.Data.DB2.Core;

namespace Elberix.Connector.Database.Db2.Areas.Operations
{
    internal class Script : Command
    {
        public bool HasIterator => !string.IsNullOrWhiteSpace(IteratorName);
        public string? IteratorName { get; set; }
        /// <summary>
        /// Callers supply only these; ":out_total" counts as the output total and needs no input.
        /// </summary>
        public IEnumerable<string> InputVariables => this.BindVariables.Where(v => !v.StartsWith("out_"));
        public IEnumerable<string> OutputVariables => BindVariables.Where(v => v.Length > 4 && v.StartsWith("out_"))
                                                                   .Select(v => v.Substring(4));

        public Script(string commandText, string?iterator=null) : base(commandText)
        {
            IteratorName = iterator;
        }

        public virtual async Task<Dictionary<string, DatabaseValue>> ExecuteAsync(DB2Connection connection, DB2Transaction transaction, IDictionary<string, object> inputs, Db2DatabaseConnectorConfiguration connectorConfiguration, CancellationToken token)
        {
            if (InputVariables.Any(v => !inputs.ContainsKey(v)))
                throw new MissingParameterException(InputVariables.First(v => !inputs.ContainsKey(v)));

            await using (var command = connection.CreateCommand())
            {

                command.CommandTimeout = connectorConfiguration.CommandTimeout;
                command.Transaction    = transaction;


                // Copied so the caller's dictionary does not receive the out_ entries added next.
                var newInput = new Dictionary<string, object>(inputs);

                var replacements = new Dictionary<string, string>();

                var commandText  = CommandText;




                commandText = DatabaseLanguage.ReplaceOutputParameters(commandText, OutputVariables, newInput, replacements);


                var parameterizedCommand = DatabaseLanguage.CreateWithParameters(command, commandText, newInput);


                command.CommandText = parameterizedCommand.CommandText;

                foreach (var parameter in parameterizedCommand.Parameters)
                    command.Parameters.Add(parameter.DbParameter);


                await command.ExecuteNonQueryAsync(token);

                var retDictionary = new Dictionary<string, DatabaseValue>();
                // Only output parameters are read back after execution. ph.Name is e.g. out_total;
                // with replacements empty it stays unchanged and becomes the key total.
                foreach (var ph in parameterizedCommand.Parameters.Where(p => p.DbParameter.Direction == ParameterDirection.Output))
                {
                    var placeholder = ph.Name;
                    if (replacements.ContainsKey(placeholder)) placeholder = replacements[placeholder];
                    var paramName = placeholder.Substring(4);
                    // The type comes from the returned value itself, not from the column.
                    retDictionary.Add(paramName, new DatabaseValue(ph.DbParameter.Value, ph.DbParameter.Value.GetType()));
                }

                return retDictionary;
            }
        }

        /// <summary>
        /// Runs ExecuteAsync once per input dictionary, one after another on the same connection
        /// and transaction, and keeps results in input order. An exception stops the loop, and
        /// earlier runs are not undone here.
        /// </summary>
        public async Task<List<Dictionary<string, DatabaseValue>>> ExecuteLooped(Db2DatabaseConnectorConfiguration connectorConfiguration, DB2Connection connection, DB2Transaction transaction, List<Dictionary<string, object>> inputs, CancellationToken cancellationToken)
        {
            var retList = new List<Dictionary<string, DatabaseValue>>();
            foreach (var input in inputs)
            {
                retList.Add(await ExecuteAsync(connection, transaction, input, connectorConfiguration, cancellationToken));
            }
            return retList;
        }
    }
}
