/*
 * Runs one database request. It parses the request's JSON parameters and XML operation, opens a
 * pooled session, and dispatches on the operation element's local name to a script, a single-value
 * query, a single-record query or a multi-record query. Parameters are normalised first: null
 * becomes an empty string, booleans become "1" or "0", "$binary:" references are swapped for
 * request bytes, and dots in keys become double underscores. Then {name} placeholders in the
 * command text become bind variables. Each handler returns a string keyed by the request's target
 * name, and binary results move into the response's BinaryData. The session commits only after the
 * handler returns, and it is finished whether or not the handler succeeds.
 */
using Weltador.Fnd.AccessProvider;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using File = System.IO.File;
using Path = System.IO.Path;
using Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Model;
using Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Pooling;
using Elberix.Connector.Runtime.Model;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Database.Shared;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Execution
{
    /// <summary>
    ///     Worker instance for executing database scripts and queries in Elberix.Connectors.
    /// </summary>
    public class DatabaseExecutorWorker
    {
        /// <summary>
        /// The "code" child must be in this XML namespace; a code element in any other namespace is
        /// not found and leads to the ArgumentException in the inner ExecuteAsync.
        /// </summary>
        private XNamespace Namespace => "http://elberix.se/connector/database/1.0";

        /// <summary>
        /// Created once per worker, so every request run through this instance draws its
        /// connections from the same pool.
        /// </summary>
        private readonly ConnectionFactory connectionFactory;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DatabaseExecutorWorker" /> class.
        /// </summary>
        public DatabaseExecutorWorker()
        {
            var dateTimeService = new DateTimeService();

            // The pool and the factory share one DateTimeService instance.
            var connPool = new Pool<FndConnection>(dateTimeService);
            connectionFactory = new ConnectionFactory(connPool, dateTimeService);
        }

        /// <summary>
        ///     Executes Database scripts and queries.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="requestMessage">The request-message.</param>
        /// <returns>Execution result</returns>
        /// <exception cref="System.Exception"></exception>
        public async Task<ExecutionResponseMessage> ExecuteAsync(WELTADOR10DatabaseConnectorConfiguration config, ExecutionRequestMessage requestMessage, CancellationToken cancellationToken)
        {
            // The null check runs before anything else, so the message can only name the connector
            // id taken from the request.
            if (config == null)
            {
                throw new Exception($"Connector with id '{requestMessage.ConnectorId}' not found.");
            }

            ExecutionResponseMessage response = new ExecutionResponseMessage
            {
                CorrelationId = requestMessage.CorrelationId,
            };

            // Parameters is expected to be a JSON object; a JSON array or invalid text makes
            // JObject.Parse throw before any session is opened.
            Dictionary<string, object> queryParameters = JObject.Parse(requestMessage.Parameters).ToObject<Dictionary<string, object>>();
            // The keys are copied with ToArray because the loop assigns back into the same
            // dictionary while walking it.
            foreach (string key in queryParameters.Keys.ToArray())
            {
                if (queryParameters[key] == null)
                {
                    queryParameters[key] = ""; // Convert null to empty string to ensure that the query engine doesn't fail on null values
                }
                else if (bool.TryParse(queryParameters[key].ToString(), out var boolValue))
                {
                    queryParameters[key] = boolValue ? "1" : "0"; // Convert boolean values to "1" or "0" (to match the expected database format)
                }

                // This test also sees the values rewritten just above, so an empty string or
                // "1"/"0" never counts as a binary reference.
                if (queryParameters[key].ToString().StartsWith("$binary:"))
                {
                    var binaryKey = queryParameters[key].ToString().Substring("$binary:".Length);
                    // For example, "$binary:" followed by a GUID is replaced by the byte array
                    // stored under that GUID in the request's BinaryData; text after the prefix
                    // that is not a GUID makes Guid.Parse throw.
                    queryParameters[key] = requestMessage.BinaryData[Guid.Parse(binaryKey)];
                }


            }

            // A key "order.id" becomes "order__id", so placeholders and script variables must use
            // the underscore form to find the value.
            var input = queryParameters.Keys.ToArray()
                .ToDictionary(key => key.Replace(".", "__"), key => queryParameters[key]);
            // Only the renamed copy in input is used from here on.
            queryParameters.Clear();

            XElement commandElement = XElement.Parse(requestMessage.OperationInformation);
            // The fourth argument tells the session factory whether the command is a script, taken
            // from the same element name that later picks the handler.
            WELTADORRuntimeConfiguration runtimeConfiguration = WELTADORRuntimeConfigurationParser.GetRuntimeConfiguration(requestMessage);

            using (var session = SessionInitializer2.Connect(this.connectionFactory, config, runtimeConfiguration, commandElement.Name.LocalName == "script"))
            {
                try
                {

                    response.BinaryData = new Dictionary<Guid, byte[]>();

                    response.Response = await ExecuteAsync(requestMessage, commandElement, input, session, response.BinaryData, cancellationToken);

                    // Commit runs only after the handler has finished without throwing; an
                    // exception skips it and goes straight to the catch.
                    session.Commit();

                }
                catch (Exception e)
                {
                    // The original exception is translated for the session's language and washed,
                    // then rethrown as a plain Exception that carries only the message text.
                    throw new Exception(session.Language.WashErrorMessage(ErrorTranslator.TranslateException(session.Language.Type, e, false).Message));
                }
                finally
                {
                    // Finish runs after both a commit and a failure, and before the using block
                    // disposes the session.
                    session.Finish();
                }
            }

            response.CreationTime = DateTime.UtcNow;

            return response;
        }

        private async Task<string> ExecuteAsync(ExecutionRequestMessage request, XElement commandElement, Dictionary<string, object> input, ISession session, Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            string targetName = request.TargetName;

            // Element looks only for a direct child, so a code element nested deeper is not found.
            XElement commandTextElement = commandElement.Element(this.Namespace + "code");
            if (commandTextElement == null)
            {
                throw new ArgumentException("Missing 'code' element in configuration", nameof(commandElement));
            }

            string commandText = commandTextElement.Value;

            // The rewrite is skipped when the text has no brace, so such text reaches the database
            // unchanged. With a non-empty a and b, select {a} from t where n = 'x{b}y' becomes
            // select :a from t where n = 'x' || :b || 'y'. If b is empty, the literal becomes
            // 'xy'.
            if (commandText.Contains("{"))
            {
                // Each {name} becomes the bind variable :name, so its value goes to the database as a
                // parameter; inside a quoted literal the literal is closed around it ('a' || :name || 'b').
                // Comments are passed over, and an empty value still adds nothing.
                commandText = Regex.Replace(commandText, @"--.*|/\*[\s\S]*?\*/|'[^']*'|(?<!\\)\{(?<tag>.+?)\}",
                    part => part.Value.StartsWith("--") || part.Value.StartsWith("/*") ? part.Value : Regex.Replace(part.Value, @"(?<!\\)\{(?<tag>.+?)\}", match =>
                    {
                        // The value is bound as the text that was put in before, as the provider
                        // takes only text for a parameter of no given type.
                        var tag = match.Groups["tag"].Value;
                        // A tag with no matching input key throws KeyNotFoundException here. Note
                        // that the tag text is used exactly as written between the braces.
                        input[tag] = input[tag].ToString();
                        return (string)input[tag] == "" ? "" : part.Value.StartsWith("'") ? $"' || :{tag} || '" : $":{tag}";
                    }));
                // Escaped braces are skipped by the lookbehind during replacement and only lose
                // their backslash here, so \{x\} ends up as literal {x} text.
                commandText = commandText.Replace("\\{", "{").Replace("\\}", "}");
            }

            // Only the local name is compared, so these element names are recognised in any
            // namespace.
            switch (commandElement.Name.LocalName)
            {
                case "singleRecordQuery":
                    return await ExecuteSingleRecordQueryAsync(commandText, input, session, targetName, responseBinaryData, cancellationToken);

                case "singleValueQuery":
                    // The defaultValue attribute is optional; when it is absent, null is passed
                    // on.
                    return await ExecuteSingleValueQueryAsync(commandText, commandElement.Attribute("defaultValue")?.Value, input, session, targetName, responseBinaryData, cancellationToken);

                case "script":
                    return await ExecuteScriptAsync(request, commandText, input, session, commandElement, targetName, cancellationToken);

                case "query":
                    return await ExecuteMultiRecordQueryAsync(commandText, input, session, targetName, responseBinaryData, cancellationToken);

                default:
                    throw new NotSupportedException($"Database connector: Unknown element '{commandElement.Name.LocalName}' in configuration");
            }
        }

        private async Task<string> ExecuteScriptAsync(ExecutionRequestMessage request, string commandText, Dictionary<string, object> input, ISession session,
            XElement commandConfigurationEl, string targetName, CancellationToken cancellationToken)
        {
            StringBuilder sb = new StringBuilder();

            // The optional iterator attribute names the input parameter that holds the rows for a
            // looped run.
            var script = new WELTADORScript(commandText, null, commandConfigurationEl.Attribute("iterator")?.Value);

            if (script.HasIterator)
            {
                // separate params
                var trinkets = JToken.Parse(input[script.IteratorName].ToString());

                var rows = new List<Dictionary<string, object>>();
                foreach (var jToken in trinkets)
                {
                    var rowTrinkets = jToken.ToObject<Dictionary<string, object>>();
                    // A key present in the row object wins over a general parameter of the same
                    // name, because the general pairs are filtered on the row's keys before the
                    // two are concatenated.
                    var generalArgs = input.Where(p => !rowTrinkets.ContainsKey(p.Key));

                    rows.Add(rowTrinkets.Concat(generalArgs)
                        .ToDictionary(p => p.Key, p => p.Value != null && p.Value.ToString().StartsWith("$binary:") ? request.BinaryData[Guid.Parse(p.Value.ToString().Substring("$binary:".Length))] : p.Value));
                }

                var result = await script.ExecuteLooped(session.Connection, session.Transaction, rows);

                // Without output variables the looped result is dropped and the reply is an empty
                // JSON object.
                if (script.OutputVariables.Any())
                {
                    if (result.Any())
                    {
                        var writer = new StringWriter(sb);
                        JsonSerializer serializer = new JsonSerializer();
                        serializer.Serialize(writer, new Dictionary<string, object>
                        {
                            {
                                targetName, result.Select(d => d.ToDictionary(pair => pair.Key, pair => GetValue(pair.Value)))
                            }
                        });

                        return sb.ToString();
                    }

                    var writer2 = new StringWriter(sb);
                    JsonSerializer serializer2 = new JsonSerializer();
                    // When output variables exist but the run gave no result, the target still
                    // appears, mapped to an empty array.
                    serializer2.Serialize(writer2, new Dictionary<string, object>
                    {
                        {
                            targetName, new string[]{}
                        }
                    });

                    return sb.ToString();
                }

                return "{}";
            }

            var scriptResult = await script.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken);

            // An empty result and a script with no output variables both give "{}".
            if (scriptResult.Count == 0 || !script.OutputVariables.Any())
            {
                return "{}";
            }


            // This path uses System.Text.Json, unlike the Newtonsoft serializer used everywhere
            // else; DBNull values are mapped to null first.
            return System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
            {
                {
                    targetName, scriptResult.ToDictionary(r => r.Key, r =>
                    {
                        if (r.Value.Value != DBNull.Value)
                        {
                            return r.Value.Value;
                        }

                        return null;
                    })
                }
            });
        }

        /// <summary>
        /// This converts DBNull according to the field type. A DBNull-typed field gives an empty
        /// string, and a DBNull in a numeric column gives null. Any other value, including a DBNull
        /// in a non-numeric column, is returned unchanged.
        /// </summary>
        private object GetValue(DatabaseValue value)
        {
            bool IsNumericType(Type t)
            {
                // Type.GetTypeCode(null) returns TypeCode.Empty, so a value with no field type
                // counts as non-numeric.
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                    case TypeCode.Decimal:
                    case TypeCode.Double:
                    case TypeCode.Single:
                        {
                            return true;
                        }

                    default:
                        {
                            return false;
                        }
                }
            }

            if (value.FieldType != null && value.FieldType == typeof(DBNull))
            {
                return "";
            }

            if (IsNumericType(value.FieldType))
            {
                if (value.Value is DBNull dbnull)
                {
                    return null;
                }
            }

            return value.Value;
        }

        private async Task<string> ExecuteSingleValueQueryAsync(string commandText, object defaultValueOrNull, Dictionary<string, object> input, ISession session, string targetName, Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            var query = new WELTADORSingleValueQuery(commandText, null);
            var result = await query.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken);

            // default(DBNull) is null, so the default value replaces the result only when the
            // query returned a null reference and the defaultValue attribute was given.
            if (result.Value == default(DBNull) && defaultValueOrNull != null)
            {
                result = new DatabaseValue(result.FieldType, defaultValueOrNull);
            }

            // A binary result is not JSON. The reply is just the marker "$binary: " followed by a
            // new GUID, and the bytes go into the response's BinaryData under that GUID.
            if (result.FieldType == typeof(byte[]))
            {
                // Convert byte[] to a string that can be sent back to the client
                var fileKey = Guid.NewGuid();
                responseBinaryData.Add(fileKey, (byte[])result.Value);

                return $"$binary: {fileKey}";
            }


            // For any other result, the reply is a one-element JSON array whose value is always
            // quoted. With target "count" and value 5 it is [{ "count": "5" }].
            return await Task.FromResult("[{ \"" + targetName + "\": \"" + $"{result.Value}" + "\" }]");
        }

        private async Task<string> ExecuteSingleRecordQueryAsync(string commandText, Dictionary<string, object> input, ISession session, string targetName, Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            StringBuilder sb = new StringBuilder();

            // Wash column names and look for return simple data types in result table
            var query = new WELTADORSingleRecordQuery(commandText, null);

            var result = new Dictionary<string, object>();

            using (var reader = await query.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken))
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Surrounding double quotes are trimmed from each column name, so a column
                    // returned as "NAME" becomes the key NAME.
                    var columnName = reader.GetName(i).Trim('"');

                    var value = reader.GetDecimalSafeValue(i);
                    if (value is byte[] binaryValue)
                    {
                        // Convert byte[] to a string that can be sent back to the client
                        var fileKey = Guid.NewGuid();
                        responseBinaryData.Add(fileKey, binaryValue);

                        // As in the single-value case, the bytes go into BinaryData and the column
                        // holds the GUID marker in their place.
                        result.Add(columnName, $"$binary: {fileKey}");
                    }
                    else
                    {
                        // Two columns whose names match after trimming make Dictionary.Add throw
                        // ArgumentException.
                        result.Add(columnName, value);
                    }
                }
                // NOTE: must be closed to decrement some internal counters
                reader.Close();
            }


            var writer = new StringWriter(sb);
            JsonSerializer serializer = new JsonSerializer();
            // The reply is {target: {column: value, ...}}, a single object rather than an array.
            serializer.Serialize(writer, new Dictionary<string, object>
            {
                {
                    targetName, result
                }
            });

            return sb.ToString();
        }

        private async Task<string> ExecuteMultiRecordQueryAsync(string commandText, Dictionary<string, object> input, ISession session, string targetName, Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
        {
            StringBuilder sb = new StringBuilder();

            // Wash column names and look for return simple data types in result table
            var query = new WELTADORMultipleRecordsQuery(commandText, null);

            using (var inMemoryTable = new DataTable())
            {
                using (var reader = await query.ExecuteAsync(session.Connection, session.Transaction, input, cancellationToken))
                {
                    // The whole result set is buffered in memory before anything is converted or
                    // serialised.
                    inMemoryTable.Load(reader);
                }

                // With no rows, no conversion is needed and the empty table goes to the final
                // serialisation below.
                if (inMemoryTable.Rows.Count > 0)
                {
                    var col2Convert = new List<int>();
                    for (int i = 0; i < inMemoryTable.Columns.Count; i++)
                    {
                        if (inMemoryTable.Columns[i].DataType == typeof(byte[]))
                        {
                            col2Convert.Add(i);
                        }
                    }

                    if (col2Convert.Any())
                    {
                        // A clone copies the schema without rows, and a column's DataType can be
                        // changed only while its table holds no data. Binary columns are therefore
                        // retyped to string on the copy.
                        var copy = inMemoryTable.Clone();
                        foreach (var c in col2Convert)
                        {
                            copy.Columns[c].DataType = typeof(string);
                        }

                        foreach (DataRow row in inMemoryTable.Rows)
                        {
                            var newRow = copy.NewRow();

                            for (int i = 0; i < inMemoryTable.Columns.Count; i++)
                            {
                                if (col2Convert.Contains(i))
                                {
                                    // A cell in a binary column that holds no byte array, such as
                                    // DBNull, falls through and is copied unchanged.
                                    if (row[i] is byte[] binaryValue)
                                    {
                                        // Convert byte[] to a string that can be sent back to the client
                                        var fileKey = Guid.NewGuid();
                                        responseBinaryData.Add(fileKey, binaryValue);

                                        newRow[i] = $"$binary: {fileKey}";
                                        continue;
                                    }
                                }

                                newRow[i] = row[i];
                            }

                            copy.Rows.Add(newRow);
                        }

                        // AcceptChanges marks the added rows as unchanged before the copy is
                        // serialised.
                        copy.AcceptChanges();

                        var writer2 = new StringWriter(sb);
                        JsonSerializer serializer2 = new JsonSerializer();
                        // Newtonsoft writes a DataTable as an array of row objects, so the reply
                        // is {target: [ {column: value}, ... ]}.
                        serializer2.Serialize(writer2, new Dictionary<string, object>
                        {
                            {
                                targetName, copy
                            }
                        });

                        return sb.ToString();
                    }

                    // Tables with rows but no binary columns are serialised as loaded.
                    var writer3 = new StringWriter(sb);
                    JsonSerializer serializer3 = new JsonSerializer();
                    serializer3.Serialize(writer3, new Dictionary<string, object>
                    {
                        {
                            targetName, inMemoryTable
                        }
                    });
                    return sb.ToString();

                }

                var writer = new StringWriter(sb);
                JsonSerializer serializer = new JsonSerializer();
                // An empty result gives {target: []}, the same shape as a filled table.
                serializer.Serialize(writer, new Dictionary<string, object>
                {
                    {
                        targetName, inMemoryTable
                    }
                });
            }

            return sb.ToString();
        }
    }
}
