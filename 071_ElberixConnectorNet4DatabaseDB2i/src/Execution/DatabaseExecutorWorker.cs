/*
 * Runs one database operation against a DB2 for i system and returns its result as JSON under the
 * request's target name. The public ExecuteAsync turns the JSON parameters into an input
 * dictionary, opens a session and hands off to a private dispatcher. The dispatcher reads the
 * operation XML, turns {name} tags into bind variables and picks a single value, single record,
 * multi record or script runner by element name. Each runner puts any byte array it returns into a
 * shared binary dictionary and leaves a marker string in the JSON instead. TestCredentials only
 * opens and closes a connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using IBM.Data.DB2.iSeries;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Elberix.Connector.Database.Shared;
using Elberix.Connector.Database.Shared.Query;
using Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Model;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Execution
{
    /// <summary>
    /// Holds one ConnectionFactory, shared by every execution and credential test made through this
    /// instance.
    /// </summary>
    public class DatabaseExecutorWorker
    {
        /// <summary>
        /// XML namespace the 'code' element must be in; a 'code' element in any other namespace is
        /// not found.
        /// </summary>
        XNamespace Namespace => "http://elberix.se/connector/database/1.0";
        private readonly ConnectionFactory connectionFactory;
        public DatabaseExecutorWorker()
        {
            connectionFactory = new ConnectionFactory();
        }

        /// <summary>
        /// Commits only when the operation finishes without throwing, and calls session.Finish on
        /// every path. The returned message has the serialized JSON, any binary payloads keyed by
        /// Guid, and a UTC creation time.
        /// </summary>
        public async Task<ExecutionResponseMessage> ExecuteAsync(Db2ISeriesConnectorConfiguration config, ExecutionRequestMessage requestMessage,
            CancellationToken cancellationToken)
        {
            // Checked before anything else, so a null configuration fails before the parameters
            // are parsed.
            if (config == null)
                throw new Exception($"Connector with id '{requestMessage.ConnectorId}' not found.");

            var response = new ExecutionResponseMessage { CorrelationId = requestMessage.CorrelationId };

            // Parameters arrive as a JSON object string; Parse throws if it is not an object.
            var queryParameters = JObject.Parse(requestMessage.Parameters).ToObject<Dictionary<string, object>>();

            // The keys are copied to an array so values can be replaced while looping over them.
            var keys = queryParameters.Keys.ToArray();

            // Convert boolean strings to "1"/"0"
            foreach (var key in keys)
            {
                // Null values are left as they are; the later steps call ToString and would throw
                // on them.
                if (queryParameters[key] == null)
                    continue;
                // bool.TryParse ignores case, so true, "True" and "false" all become "1" or "0".
                if (bool.TryParse(queryParameters[key].ToString(), out var booleanValue))
                {
                    queryParameters[key] = booleanValue ? "1" : "0";
                    continue;
                }
                // A "$binary:<guid>" value is swapped for the bytes the request carries under that
                // Guid. Parse throws on a malformed Guid, and the lookup throws if the Guid is not
                // in BinaryData.
                if (queryParameters[key].ToString().StartsWith("$binary:"))
                {
                    var binaryGuid = queryParameters[key].ToString().Substring("$binary:".Length);
                    queryParameters[key] = requestMessage.BinaryData[Guid.Parse(binaryGuid)];
                }
            }

            // Parse parameters
            var input = keys.ToDictionary(key => key.Replace(".", "__"), key => queryParameters[key]);
            // Dots in keys become "__", so "order.id" is used as {order__id} in the SQL. The
            // original dictionary is emptied once that copy exists.
            queryParameters.Clear();

            // The root element's local name ("query", "script", and so on) chooses the runner
            // further down.
            var commandElement = XElement.Parse(requestMessage.OperationInformation);
            // The last argument tells the session setup whether the operation is a script.
            using (var session = SessionInitializer.Connect(connectionFactory, config, RuntimeConfigurationParser.GetRuntimeConfiguration(requestMessage), commandElement.Name.LocalName == "script"))
            {
                try
                {
                    // Created before execution so the runners can add binary results to it while
                    // they serialize.
                    response.BinaryData = new Dictionary<Guid, byte[]>();
                    response.Response = await ExecuteAsync(requestMessage, commandElement, input, session, response.BinaryData, cancellationToken);
                    // Runs only if ExecuteAsync returned without an exception, so a failed
                    // operation is never committed.
                    session.Commit();
                }
                catch (iDB2Exception e)
                {
                    // iDB2Exception is caught before the general handler, so DB2 errors keep their
                    // message details and stay attached as the inner exception.
                    throw new Exception($"{e.Message}: {e.MessageDetails}", e);
                }
                catch (Exception exception)
                {
                    // Other errors go through the session language's translator and
                    // WashErrorMessage. Only the washed message text reaches the caller, not the
                    // original exception.
                    throw new Exception(session.Language.WashErrorMessage(ErrorTranslator
                        .TranslateException(session.Language.Type, exception, false).Message));
                }
                finally
                {
                    // Runs after a commit and after either rethrow alike.
                    session.Finish();
                }
            }

            // Set after the session is disposed, so the time includes the database work.
            response.CreationTime = DateTime.UtcNow;

            return response;
        }

        // TARGETNAMNET i responsen från database-connectorn kommer/ska INTE ha ".INFO" i namnet, men det finns/kan ha det i designern
        private async Task<string> ExecuteAsync(ExecutionRequestMessage request, XElement commandElement, 
            Dictionary<string, object> input, ISession session, Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            // Response target name SKALL vara UTAN ".INFO" suffix
            var targetName = request.TargetName;

            // The SQL text is the value of the 'code' child, looked up in Namespace.
            var commandConfigurationEl = commandElement.Element(Namespace + "code");
            if (commandConfigurationEl == null)
                throw new ArgumentException("Missing 'code' element in configuration", nameof(commandElement));

            // parse command code
            var commandText = commandConfigurationEl.Value;
            // Text without any '{' has no tags, so the replacement pass is skipped.
            if (commandText.Contains("{"))
            {
                // Each {name} becomes the bind variable :name, so its value goes to the database as a
                // parameter; inside a quoted literal the literal is closed around it ('a' || :name || 'b').
                // Comments are passed over, and an empty or null value still adds nothing.
                commandText = Regex.Replace(commandText, @"--.*|/\*[\s\S]*?\*/|'[^']*'|(?<!\\)\{(?<tag>.+?)\}",
                    part => part.Value.StartsWith("--") || part.Value.StartsWith("/*") ? part.Value : Regex.Replace(part.Value, @"(?<!\\)\{(?<tag>.+?)\}",
                        match => string.IsNullOrEmpty(input[match.Groups["tag"].Value]?.ToString()) ? "" : part.Value.StartsWith("'") ? $"' || :{match.Groups["tag"].Value} || '" : $":{match.Groups["tag"].Value}"));
                // Runs after substitution so that \{ and \} never look like tags. They end up as
                // literal braces in the SQL.
                commandText = commandText.Replace("\\{", "{").Replace("\\}", "}");
            }

            // Every runner gets the same already-substituted commandText and input. It is their
            // names for the bind variables that must line up with the input keys.
            switch (commandElement.Name.LocalName)
            {
                case "singleRecordQuery":
                    {
                        return await ExecuteSingleRecordQueryAsync(commandText, input, session, targetName,
                            responseBinaryData, cancellationToken);
                    }
                case "singleValueQuery":
                    {
                        return await ExecuteSingleValueQueryAsync(commandText, commandElement.Attribute("defaultValue")?.Value, input,
                            session, targetName, responseBinaryData, cancellationToken);

                    }
                case "script":
                    {
                        return await ExecuteScriptAsync(request, commandText, input, session, commandConfigurationEl, targetName,
                            cancellationToken);
                    }
                case "query":
                    {
                        return await ExecuteMultiRecordQueryAsync(commandText, input, session, targetName,
                            responseBinaryData, cancellationToken); 
                    }
            }

            // Any root element other than the four cases ends up here.
            throw new NotSupportedException($"Database connector: Unknown element '{commandElement.Name.LocalName}' in configuration");
        }

        /// <summary>
        /// Scripts may loop over a JSON array parameter named by the 'iterator' attribute. Without
        /// one, the script runs once with the whole input.
        /// </summary>
        private async Task<string> ExecuteScriptAsync(ExecutionRequestMessage request, string commandText, Dictionary<string, object> input, ISession session,
            XElement commandConfigurationEl, string targetName, CancellationToken cancellationToken)
        {
            var sb = new StringBuilder();

            var script = new Script(commandText, DatabaseLanguage.DB2iSeries, null, commandConfigurationEl.Attribute("iterator")?.Value);
            if (script.HasIterator)
            {
                // The iterator parameter must be in the input, or the lookup throws, and its text
                // must parse as JSON to be looped over.
                var iteratorList = JToken.Parse(input[script.IteratorName].ToString());

                var results = new List<Dictionary<string, object>>();
                foreach (JToken rowObject in iteratorList)
                {
                    // Each array element is a JSON object giving that iteration's own values.
                    var rowTrinkets = rowObject.ToObject<Dictionary<string, object>>();
                    var tmpInput = input.Where(p => !rowTrinkets.ContainsKey(p.Key));
                    // A row's values replace outer inputs of the same name. For example, row
                    // {id:1} with input {id:9, user:"a"} gives {id:1, user:"a"}. "$binary:"
                    // markers in the merged values are turned into request bytes here, since row
                    // values were not part of the earlier pass.
                    results.Add(rowTrinkets.Concat(tmpInput).ToDictionary(p => p.Key, p =>
                    {
                        if (p.Value != null && p.Value.ToString().StartsWith("$binary:"))
                        {
                            var binaryGuid = p.Value.ToString().Substring("$binary:".Length);
                            return request.BinaryData[Guid.Parse(binaryGuid)];
                        }

                        return p.Value;
                    }));
                }

                // All rows run through ExecuteLooped with the same connection and transaction, so
                // they are committed or dropped together by the caller.
                var resultList = await script.ExecuteLooped(session.Connection, session.Transaction, results);
                if (resultList.Any())
                {
                    var jSerializer = new JsonSerializer();
                    // Each result dictionary is mapped through GetValue, so null markers follow
                    // that method's rules before being written.
                    jSerializer.Serialize(new StringWriter(sb),
                        new Dictionary<string, object>
                        {
                            {
                                targetName,
                                resultList.Select(d =>
                                        d.ToDictionary(pair => pair.Key, pair => GetValue(pair.Value)))
                                    .ToList()
                            }
                        });

                    return sb.ToString();
                }

                // When the loop produced no results, the target name still appears, holding an
                // empty array.
                new JsonSerializer().Serialize(new StringWriter(sb),
                    new Dictionary<string, object> { { targetName, new string[] { } } });

                return sb.ToString();
            }

            var result = await script.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken);

            if (result.Count == 0)
            {
                // A single run with no outputs returns an empty object, without the target name.
                return "{}";
            }
            // Only each DatabaseValue's Value is written, and this path uses System.Text.Json
            // rather than Newtonsoft.
            return System.Text.Json.JsonSerializer.Serialize(
                new Dictionary<string, object> { { targetName, result.ToDictionary(r => r.Key, r => r.Value.Value) } });
        }

        /// <summary>
        /// Maps a script result value to what goes into the JSON. A column typed as DBNull gives
        /// "", a numeric column holding DBNull gives null, and anything else is returned unchanged.
        /// </summary>
        private object GetValue(DatabaseValue value)
        {
            bool IsNumericType(Type t)
            {
                // Type.GetTypeCode(null) returns TypeCode.Empty, so a null FieldType counts as not
                // numeric.
                var typeCode = Type.GetTypeCode(t);
                return (typeCode == TypeCode.Byte ||
                        typeCode == TypeCode.SByte ||
                        typeCode == TypeCode.UInt16 ||
                        typeCode == TypeCode.UInt32 ||
                        typeCode == TypeCode.UInt64 ||
                        typeCode == TypeCode.Int16 ||
                        typeCode == TypeCode.Int32 ||
                        typeCode == TypeCode.Int64 ||
                        typeCode == TypeCode.Decimal ||
                        typeCode == TypeCode.Double ||
                        typeCode == TypeCode.Single);
            }

            if (value.FieldType != null && value.FieldType == typeof(DBNull))
            {
                return "";
            }

            if (IsNumericType(value.FieldType) && value.Value is DBNull)
            {
                return null;
            }

            return value.Value;
        }

        /// <summary>
        /// The default is used only when the query returns null and the value type is Double or
        /// Integer. Otherwise the value is converted by the session language.
        /// </summary>
        private async Task<string> ExecuteSingleValueQueryAsync(string commandText, object defaultValueOrNull, Dictionary<string, object> input,
                ISession session, string targetName,
                Dictionary<Guid,
            byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            var sb = new StringBuilder();

            var query = new SingleValueQuery(commandText, DatabaseLanguage.DB2iSeries);
            var result = await query.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken);
            if (defaultValueOrNull != null && result.Value == null)
            {
                var defaultValue = defaultValueOrNull;
                var valueType = result.ValueType;
                if (valueType == DatabaseValueType.Double || valueType == DatabaseValueType.Integer)
                {
                    // The default is written as given, so defaultValue="0" yields {"target":"0"},
                    // a string and not a number.
                    new JsonSerializer().Serialize(new StringWriter(sb), new Dictionary<string, object> { { targetName, defaultValue } });

                    return sb.ToString();
                }
            }

            // Null results of other types, or with no default, also reach this conversion.
            result = session.Language.ConvertValue(result);

            object value = result.Value;
            // Binary results are kept out of the JSON. The bytes go into responseBinaryData under
            // a new Guid, and the JSON holds the marker string.
            if (result.Value is byte[] binaryData)
            {
                var binaryGuid = Guid.NewGuid();
                responseBinaryData.Add(binaryGuid, binaryData);
                value = $"$binary: {binaryGuid}";
            }

            new JsonSerializer().Serialize(new StringWriter(sb), new Dictionary<string, object> { { targetName, value } });
            return sb.ToString();
        }

        private async Task<string> ExecuteSingleRecordQueryAsync(string commandText, Dictionary<string, object> input,
            ISession session, string targetName, Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            var sb = new StringBuilder();

            var query = new SingleRecordQuery(commandText, DatabaseLanguage.DB2iSeries);
            var result = new Dictionary<string, object>();
            using (var reader = await query.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken))
            {
                // In oder to avoid resulting key names like '"MYNAME"' when using a direct TestSQL, trim (remove) all quotes;
                // after doing this the result will be (for example) '[MYNAME]' instead
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Add throws if two columns end up with the same name after the quotes are
                    // trimmed.
                    string currentColumnName = reader.GetName(i).Trim(new char[] {'"'});
                    var currentValue = reader.GetDecimalSafeValue(i);
                    // Byte arrays are replaced by a marker the same way as in the single value
                    // case.
                    if (currentValue is byte[] byteArray)
                    {
                        var binaryGuid = Guid.NewGuid();
                        responseBinaryData.Add(binaryGuid, byteArray);
                        result.Add(currentColumnName, $"$binary: {binaryGuid}");
                    }
                    else
                    {
                        result.Add(currentColumnName, currentValue);
                    }
                }

                reader.Close();
            }
            // The record becomes one JSON object of column name to value under the target name.
            new JsonSerializer().Serialize(new StringWriter(sb), new Dictionary<string, object> { { targetName, result } });
            return sb.ToString();
        }

        private async Task<string> ExecuteMultiRecordQueryAsync(string commandText, Dictionary<string, object> input,
            ISession session, string targetName, Dictionary<Guid, byte[]> responseBinaryData,
            CancellationToken cancellationToken)
        {
            var sb = new StringBuilder();

            var query = new MultipleRecordsQuery(commandText, DatabaseLanguage.DB2iSeries);
            using (var inMemoryTable = new DataTable())
            {
                using (IDataReader reader = await query.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken))
                {
                    // Load reads every row into memory before the reader is disposed, so later
                    // steps do not touch the connection.
                    inMemoryTable.Load(reader);
                }

                // A table with no rows is serialized as is, with its schema and no data.
                if (inMemoryTable.Rows.Count <= 0)
                {
                    // No data, return empty datatable
                    new JsonSerializer().Serialize(new StringWriter(sb), new Dictionary<string, object> { { targetName, inMemoryTable } });
                }
                else
                {
                    // Finds the columns whose type is byte[]; only they need marker substitution.
                    var byteArrayColumnIndexes = new List<int>();
                    for (int i = 0; i < inMemoryTable.Columns.Count; i++)
                    {
                        if (inMemoryTable.Columns[i].DataType == typeof(byte[]))
                        {
                            byteArrayColumnIndexes.Add(i);
                        }
                    }

                    if (byteArrayColumnIndexes.Any())
                    {
                        // Result contains columns with byte array values that need to be substituted
                        // A "clone" is needed so as to not modify the actual row(s)
                        var resultTableWithSubstitutedValues = inMemoryTable.Clone();
                        foreach (var byteArrayColumnIndex in byteArrayColumnIndexes)
                        {
                            resultTableWithSubstitutedValues.Columns[byteArrayColumnIndex].DataType = typeof(string);
                        }

                        // Every row is copied into the clone, with a new Guid and binary entry for
                        // each non-null byte array cell.
                        foreach (DataRow inputRow in inMemoryTable.Rows)
                        {
                            var newValues = resultTableWithSubstitutedValues.NewRow();
                            for (int currentColumn = 0; currentColumn < inMemoryTable.Columns.Count; currentColumn++)
                            {
                                // See if cell contains a byte array
                                if (byteArrayColumnIndexes.Contains(currentColumn) && inputRow[currentColumn] is byte[] binaryData)
                                {
                                    // It's a binary value, copy to managed dict and substitute
                                    var binaryGuid = Guid.NewGuid();
                                    responseBinaryData.Add(binaryGuid, binaryData);
                                    newValues[currentColumn] = $"$binary: {binaryGuid}";
                                }
                                else
                                {
                                    // Not a binary value, copy cell
                                    newValues[currentColumn] = inputRow[currentColumn];
                                }
                            }

                            resultTableWithSubstitutedValues.Rows.Add(newValues);
                        }

                        // Marks the copied rows as unchanged, like the rows produced by Load.
                        resultTableWithSubstitutedValues.AcceptChanges();
                        new JsonSerializer().Serialize(new StringWriter(sb), new Dictionary<string, object> { { targetName, resultTableWithSubstitutedValues } });
                    }
                    else
                    {
                        new JsonSerializer().Serialize(new StringWriter(sb), new Dictionary<string, object> { { targetName, inMemoryTable } });
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Opening and closing a connection is the whole test. Any exception, whether from parsing
        /// the runtime configuration, creating the connection or opening it, becomes a Failure
        /// response carrying that exception's message.
        /// </summary>
        public TestCredentialsResponse TestCredentials(ExecutionRequestMessage requestMessage, Db2ISeriesConnectorConfiguration config)
        {
            try
            {
                DB2iSeriesDatabaseRuntimeConfiguration runtimeConfig = RuntimeConfigurationParser.GetRuntimeConfiguration(requestMessage);
                var connection = (DbConnection)this.connectionFactory.CreateConnection(config, runtimeConfig);
                connection.Open();
                connection.Close();

                return new TestCredentialsResponse
                {
                    Success = true,
                    CorrelationId = requestMessage.CorrelationId,
                    ResultType = TestResultType.Success,
                };
            }
            catch (Exception exception)
            {
                return new TestCredentialsResponse
                {
                    Success = false,
                    CorrelationId = requestMessage.CorrelationId,
                    ResultType = TestResultType.Failure,
                    Message = exception.Message
                };
            }
        }
    }
}
