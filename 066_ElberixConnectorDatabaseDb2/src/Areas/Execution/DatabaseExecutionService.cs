/*
 * Runs queued database execution requests. The service creates workers, and each worker loads the
 * connector configuration by id, turns the request's JSON parameters into a name/value map, opens
 * a session and dispatches on the root XML element of the operation to one of four execution
 * paths. Binary values travel both ways as "$binary:<guid>" strings that point into a GUID-keyed
 * byte dictionary: request blobs are swapped in before execution, and result blobs are stored
 * under new GUIDs. Every path returns JSON keyed by the request's target name. The session is
 * committed only after the chosen path returns, and it is finished in a finally block.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Db2.Areas.Operations;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Execution;
using Elberix.EventAggregator;
using System.Data;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Script = Elberix.Connector.Database.Db2.Areas.Operations.Script;

namespace Elberix.Connector.Database.Db2.Areas.Execution
{
    /// <summary>
    /// Supplies the base execution service with a factory for database workers, a display name, a
    /// logging category and default scaling settings; each worker receives this service as its
    /// manager.
    /// </summary>
    [LoggingCategory(DatabaseExecutionService.LoggingCategoryKey)]
    public class DatabaseExecutionService :
        ExecutionServiceBase, IExecutionService
    {
        /// <summary>
        /// The same key is used by the attribute above, registered with the category service in the
        /// constructor, and returned by LoggingCategory.
        /// </summary>
        public const string LoggingCategoryKey = "DatabaseExecutionService";

        /// <summary>
        /// Kept here as well as passed to the base, so each new worker can be handed the same queue
        /// service.
        /// </summary>
        private readonly IExecutionQueueService executionQueueService;

        /// <summary>
        /// Shared by every worker; each job looks up its own connector configuration by the
        /// request's connector id.
        /// </summary>
        private readonly IConfigurationRepository<Db2DatabaseConnectorConfiguration> configurationRepository;

        public DatabaseExecutionService(
            IScalingSettingsRepository scalingSettingsRepository,
            IExecutionQueueService executionQueueService,
            IConfigurationRepository<Db2DatabaseConnectorConfiguration> configurationRepository,
            IEnvironmentService environmentService,
            IEventAggregator eventAggregator,
            ILogCategoryService categoryService,
            ILogger<DatabaseExecutionService> logger)
            : base(executionQueueService, logger, eventAggregator, environmentService, scalingSettingsRepository)
        {
            this.executionQueueService = executionQueueService;
            this.configurationRepository = configurationRepository;
            categoryService.AddCategory<DatabaseExecutionService>(LoggingCategoryKey);
        }

        protected override IWorker CreateNewWorker()
        {
            // Each worker shares this service's cancellation token, logger, event aggregator and
            // environment service, and gets this instance as its IWorkerManager.
            return new DatabaseExecutorWorker(executionQueueService, configurationRepository, CancellationToken,
                Logger, EventAggregator, EnvironmentService, this);
        }

        public override string Name => "Database Execution";

        public override string LoggingCategory => LoggingCategoryKey;

        public override ServiceScalingSettings GetDefaultSettings()
        {
            // ServiceName is taken from Name so these settings carry this service's name.
            return new ServiceScalingSettings
            {
                ServiceName = Name,
                MinWorkers = 10,
                MaxWorkers = 100,
                IntervalToCheckForUsage = TimeSpan.FromSeconds(3),
                ThresholdForTooHighUsage = 0.8f,
                AllowedIdleIntervals = 3,
                MinutesToKeepStoppedWorkers = 5
            };
        }

        /// <summary>
        /// Handles one ExecutionRequestMessage per job and builds the matching
        /// ExecutionResponseMessage; the configuration repository is its only extra dependency.
        /// </summary>
        private class DatabaseExecutorWorker :
            QueueWorkerBase<ExecutionRequestQueueItem, ExecutionResponseQueueItem, ExecutionRequestMessage, ExecutionResponseMessage>
        {
            private readonly IConfigurationRepository<Db2DatabaseConnectorConfiguration> configurationRepository;
            private readonly ILogger logger;

            /// <summary>
            /// XML namespace in which the "code" child element is looked up; the command element
            /// itself is matched by local name only, so its namespace is not checked.
            /// </summary>
            private XNamespace Namespace => "http://elberix.se/connector/database/1.0";


            public DatabaseExecutorWorker(IExecutionQueueService executionQueueService,
                IConfigurationRepository<Db2DatabaseConnectorConfiguration> configurationRepository,
                CancellationToken cancellationToken, ILogger logger,
                IEventAggregator eventAggregator,
                IEnvironmentService environmentService,
                IWorkerManager manager)
                : base(executionQueueService, manager, environmentService, logger, eventAggregator, cancellationToken)
            {
                this.configurationRepository = configurationRepository;
                this.logger = logger;
            }

        /// <summary>
        /// Order matters: configuration lookup, parameter decoding, session open, execution,
        /// commit, then finish; the response gets its creation time only on success.
        /// </summary>
        protected override async Task<ExecutionResponseMessage> InternalDoJob(ExecutionRequestMessage requestMessage,
                IRequestContext requestContext, CancellationToken cancellationToken)
            {


                var databaseConnectorConfiguration = await configurationRepository.GetConfigurationByIdAsync(requestMessage.ConnectorId, requestContext, cancellationToken);

                if(databaseConnectorConfiguration == null)
                {
                    // A missing configuration ends the job before any session is opened; the
                    // exception propagates to the queue worker base.
                    throw new Exception($"Connector with id '{requestMessage.ConnectorId}' not found.");
                }

                // The correlation id is copied so the response can be matched to its request.
                var responseMessage = new ExecutionResponseMessage
                {
                    CorrelationId = requestMessage.CorrelationId
                };


                // Parameters must be a JSON object, or parsing throws. Primitive values become CLR
                // values, while nested objects and arrays stay JSON tokens whose string form the
                // script iterator later re-parses.
                var queryParameters =
                JObject.Parse(requestMessage.Parameters).ToObject<Dictionary<string, object>>();

                // The keys are snapshotted so the loop can replace values, and the same array
                // later drives the renaming.
                var keys = queryParameters.Keys.ToArray();
                foreach(var key in keys)
                {
                    // Null values are skipped by the null-conditional checks. For
                    // "$binary:<guid>", the text after the prefix must parse as a Guid (otherwise
                    // FormatException) and must exist in the request's BinaryData (otherwise
                    // KeyNotFoundException); the string is replaced by those bytes.
                    if(queryParameters[key]?.ToString()?.StartsWith("$binary:") == true)
                    {
                        var blobId = queryParameters[key].ToString().Substring("$binary:".Length);
                        queryParameters[key] = requestMessage.BinaryData[Guid.Parse(blobId)];
                    }
                }

                // Dots become double underscores, so "order.id" is bound as "order__id", and {tag}
                // placeholders must use the renamed form. If keys "a.b" and "a__b" are both
                // present, ToDictionary throws ArgumentException on the duplicate.
                var parameters = keys.ToDictionary(key => key.Replace(".", "__"), 
                    key => queryParameters[key]);

                // Only the original map is emptied; parameters holds its own entries and keeps the
                // values.
                queryParameters.Clear();

                // OperationInformation must be well-formed XML; the root element's local name
                // selects the operation and is also checked below to open the session in script
                // mode.
                var commandElement = XElement.Parse(requestMessage.OperationInformation);
                // The flow user and the request's username and password go to the session through
                // this runtime configuration.
                var rcf = new RuntimeConfiguration { FlowUserId = requestMessage.FlowUser, User = requestMessage.Username, Password = requestMessage.Password };
                using var session = Session.Connect(databaseConnectorConfiguration, rcf, commandElement.Name.LocalName == "script");
                try
                {
                    logger.LogInformation(requestMessage.CorrelationId, requestContext.Partner, "Session created");
                    // Created before execution so the query paths can add result blobs to it.
                    responseMessage.BinaryData = new Dictionary<Guid, byte[]>();

                    responseMessage.Response = await ExecuteAsync(requestMessage, commandElement,
                        requestContext.Partner, parameters, session, responseMessage.BinaryData, databaseConnectorConfiguration, cancellationToken);

                    // Reached only if execution completed without throwing. On failure the error
                    // is logged with the correlation id and rethrown unchanged, and no commit
                    // happens.
                    session.Commit();

                }
                catch (Exception exception)
                {
                    logger.LogError(exception, requestMessage.CorrelationId, requestContext.Partner, "Failed");
                    throw;
                }
                finally
                {
                    // Runs on both success and failure; the using declaration then disposes the
                    // session when the method exits.
                    session.Finish();
                }

                // The timestamp comes from the environment service's clock, not directly from
                // DateTime.
                responseMessage.CreationTime = EnvironmentService.DateTimeService.UtcNow;
                return responseMessage;
            }

            private async Task<string> ExecuteAsync(ExecutionRequestMessage request, XElement commandElement,
                IPartner partner, Dictionary<string, object> input, Session session,
                Dictionary<Guid, byte[]> responseBinaryData, Db2DatabaseConnectorConfiguration databaseConnectorConfiguration, CancellationToken cancellationToken)
            {
                var targetName = request.TargetName;
                // The code element must be in Namespace; a "code" child without that namespace is
                // not found, and the method throws.
                var commandElementCode = commandElement.Element(Namespace + "code");
                if (commandElementCode == null)
                {
                    throw new ArgumentException("Missing 'code' element in configuration", nameof(commandElement));
                }
                var commandText = commandElementCode.Value;
                // Example: with id=5 and name="a", "WHERE ID = {id} AND N = 'x{name}y'" becomes
                // "WHERE ID = :id AND N = 'x' || :name || 'y'". With an empty name, the literal
                // stays "'xy'". A tag that is not an input key throws KeyNotFoundException.
                if (commandText.Contains("{"))
                {
                    // Each {name} becomes the bind variable :name, so its value goes to the database as a
                    // parameter; inside a quoted literal the literal is closed around it ('a' || :name || 'b').
                    // Comments are passed over, and an empty or null value still adds nothing.
                    commandText = Regex.Replace(commandText, @"--.*|/\*[\s\S]*?\*/|'[^']*'|(?<!\\)\{(?<tag>.+?)\}",
                        part => part.Value.StartsWith("--") || part.Value.StartsWith("/*") ? part.Value : Regex.Replace(part.Value, @"(?<!\\)\{(?<tag>.+?)\}",
                            match => string.IsNullOrEmpty(input[match.Groups["tag"].Value]?.ToString()) ? "" : part.Value.StartsWith("'") ? $"' || :{match.Groups["tag"].Value} || '" : $":{match.Groups["tag"].Value}"));
                    // Escaped braces are restored only after substitution, so "\{x\}" reaches the
                    // database as the literal "{x}".
                    commandText = commandText.Replace("\\{", "{").Replace("\\}", "}");
                }

                // Each case logs which operation runs before it executes; the "query" element is
                // the multi-record path.
                switch (commandElement.Name.LocalName)
                {
                    case "singleRecordQuery":
                        logger.LogInformation(request.CorrelationId, partner, $"Executing 'SingleRecordQuery'");
                        return await ExecuteSingleRecordQueryAsync(commandText, databaseConnectorConfiguration,
                            input, session, targetName, responseBinaryData, cancellationToken);
                    case "singleValueQuery":
                        logger.LogInformation(request.CorrelationId, partner, $"Executing 'SingleValueQuery'");
                        // The defaultValue attribute is optional and is passed as null when
                        // absent.
                        return await ExecuteSingleValueQueryAsync(commandText,
                            commandElement.Attribute("defaultValue")?.Value, databaseConnectorConfiguration,
                            input, session, targetName, responseBinaryData, cancellationToken);
                    case "script":
                        logger.LogInformation(request.CorrelationId, partner, $"Executing 'Script'");
                        return await ExecuteScriptAsync(commandText, databaseConnectorConfiguration,
                            input, session, commandElement, targetName, cancellationToken);
                    case "query":
                        logger.LogInformation(request.CorrelationId, partner, $"Executing 'MultiRecordQuery'");
                        return await ExecuteMultiRecordQueryAsync(commandText, databaseConnectorConfiguration,
                            input, session, targetName, responseBinaryData, cancellationToken);


                    default:
                        // An unknown element is rejected only after the code element has been
                        // checked and its placeholders processed.
                        throw new NotSupportedException(
                            $"Database connector: Unknown element '{commandElement.Name.LocalName}' in configuration");
                }
            }

            /// <summary>
            /// With an iterator, the script runs once per element of a JSON array parameter and
            /// returns a list of rows. Without one, it runs once and returns a single object.
            /// </summary>
            private async Task<string> ExecuteScriptAsync(string commandText,
                Db2DatabaseConnectorConfiguration connectorConfiguration,
                Dictionary<string, object> input, Session session, XElement commandConfigurationEl, string targetName,
                CancellationToken cancellationToken)
            {
                // The optional "iterator" attribute names the input parameter that holds the row
                // array.
                var script = new Script(commandText, commandConfigurationEl.Attribute("iterator")?.Value);

                var sb = new StringBuilder();
                if (script.HasIterator)
                {
                    // The iterator parameter must exist in input (otherwise KeyNotFoundException),
                    // and its string form must be JSON; a JArray's ToString gives that JSON back.
                    var list = JToken.Parse(input[script.IteratorName].ToString());
                    var rowParameters = new List<Dictionary<string, object>>();

                    foreach (JToken el in list)
                    {
                        // Each array element must be a JSON object. Its keys win over input keys
                        // of the same name. Example: input {tenant:7, rows:[...]} with element
                        // {id:1, tenant:9} gives {id:1, tenant:9, rows:[...]}; the iterator array
                        // itself is also carried into every row.
                        var rowTrinkets = el.ToObject<Dictionary<string, object>>();
                        var nonRowTrinkets = input.Where(p => !rowTrinkets.ContainsKey(p.Key));
                        var d = rowTrinkets.Concat(nonRowTrinkets).ToDictionary(p => p.Key, p => p.Value);
                        rowParameters.Add(d);
                    }

                    // All row dictionaries are passed together, with the session's connection and
                    // transaction, so every iteration runs inside the one transaction committed by
                    // InternalDoJob.
                    var results = await script.ExecuteLooped(connectorConfiguration, session.Connection, session.Transaction, rowParameters,
                        cancellationToken);

                    // Each result row is mapped through GetValue and written as
                    // {"target":[{...},...]}, where target is the request's target name.
                    if (results.Any())
                    {
                        var js = new JsonSerializer();
                        js.Serialize(new StringWriter(sb),
                            new Dictionary<string, object>
                            {
                                {
                                    targetName, results.Select(d => d.ToDictionary(pair => pair.Key, pair => GetValue(pair.Value)))
                                }
                            });


                        return sb.ToString();
                    }


                    // With no results, the output is still keyed by the target name, as an empty
                    // array: {"target":[]}.
                    new JsonSerializer().Serialize(new StringWriter(sb),
                        new Dictionary<string, object>
                        {
                            { targetName, Array.Empty<string>() }
                        });

                    return sb.ToString();
                }

                // No row-wise iterator: Just execute once
                var result = await script.ExecuteAsync(session.Connection, session.Transaction, input, connectorConfiguration,
                    cancellationToken);
                // The single-run path returns an empty object with no target key when nothing came
                // back, unlike the iterated path's empty array.
                if (result.Count == 0)
                {
                    return "{}";
                }

                // Values are written as their raw DatabaseValue.Value without the GetValue
                // mapping, and this branch serializes with System.Text.Json rather than
                // Newtonsoft.
                return System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        {
                            targetName, result.ToDictionary(r => r.Key, r => r.Value.Value)
                        }
                    }
                );
            }

            /// <summary>
            /// Maps a database value for JSON. A field whose type is DBNull becomes an empty
            /// string. A DBNull value in a numeric field becomes null. Anything else, including
            /// DBNull in a text field, passes through unchanged.
            /// </summary>
            private object GetValue(DatabaseValue value)
            {
                bool IsNumericType(Type t)
                {
                    // Type.GetTypeCode returns TypeCode.Empty for a null type, so a missing field
                    // type counts as non-numeric here.
                    switch (Type.GetTypeCode(t))
                    {
                        case TypeCode.Byte:
                        case TypeCode.SByte:
                        case TypeCode.UInt16:
                        case TypeCode.UInt32:
                        case TypeCode.UInt64:
                        case TypeCode.Int16:
                        case TypeCode.Int32:
                        case TypeCode.Int64:
                        case TypeCode.Decimal:
                        case TypeCode.Double:
                        case TypeCode.Single:
                            return true;
                        default:
                            return false;
                    }
                }

                if(value.FieldType != null && value.FieldType == typeof(DBNull))
                {
                    return "";
                }

                if (IsNumericType(value.FieldType) && value.Value is DBNull)
                    return null;
                
                return value.Value;
            }

            private async Task<string> ExecuteSingleValueQueryAsync(string commandText, object defaultValueOrNull,
                Db2DatabaseConnectorConfiguration db2DatabaseConnectorConfiguration,
                Dictionary<string, object> input, Session session, string targetName,
                Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
            {
                var singleValueQuery = new SingleValueQuery(commandText, defaultValueOrNull);
                var sb = new StringBuilder();
                var databaseValue =
                    await singleValueQuery.ExecuteAsync(session.Connection, session.Transaction, input, db2DatabaseConnectorConfiguration, cancellationToken);
                // A byte[] result is stored in the response's binary data under a new GUID and
                // returned as "$binary:<guid>"; any other value is serialized directly, e.g.
                // {"target":42}.
                if(databaseValue.Value is byte[] blob)
                {
                    var guid = EnvironmentService.GuidService.NewGuid();
                    responseBinaryData.Add(guid, blob);
                    new JsonSerializer().Serialize(new StringWriter(sb),
                        new Dictionary<string, object>
                        {
                            {
                                targetName, "$binary:" + guid.ToString()
                            }
                        } );
                }
                else
                {
                    new JsonSerializer().Serialize(new StringWriter(sb),
                        new Dictionary<string, object>
                        {
                            {
                                targetName, databaseValue.Value
                            }
                        } );
                }
                return sb.ToString();
            }

            /// <summary>
            /// Builds one JSON object from the reader's current row, keyed by column name, with
            /// blob columns replaced by "$binary:" references.
            /// </summary>
            private async Task<string> ExecuteSingleRecordQueryAsync(string commandText,
                Db2DatabaseConnectorConfiguration db2DatabaseConnectorConfiguration,
                Dictionary<string, object> input, Session session, string targetName,
                Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
            {
                var singleRecordsQuery = new SingleRecordsQuery(commandText);
                var sb = new StringBuilder();
                var d = new Dictionary<string, object>();

                await using (var reader =
                    await singleRecordsQuery.ExecuteAsync(session.Connection, session.Transaction, input, db2DatabaseConnectorConfiguration, cancellationToken))
                {
                    // Any failure while reading is captured and rethrown through
                    // ExceptionDispatchInfo, which keeps the original stack trace; the throw
                    // leaves the await using block, so the reader is still disposed.
                    object bufferedException = null;
                    try
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Surrounding double quotes are trimmed, so a column named "\"NAME\""
                            // becomes the key NAME. Two columns with the same trimmed name make
                            // Add throw, and that exception goes through the buffered rethrow.
                            var fs = reader.GetName(i).Trim('\"');
                            var val = OracleReaderEx.GetDecimalSafeValue(reader, i); 
                            
                            if (val is byte[] blob)
                            {
                                var guid = EnvironmentService.GuidService.NewGuid();
                                responseBinaryData.Add(guid, blob);
                                d.Add(fs, "$binary:" + guid.ToString());
                            }
                            else
                            {
                                d.Add(fs, val);
                            }
                        }
                        // The reader is closed explicitly only on success; on failure, disposal
                        // closes it.
                        await reader.CloseAsync();
                    }
                    catch (Exception exception)
                    {
                        bufferedException = exception;
                    }
                    if (bufferedException != null)
                    {
                        if (bufferedException is Exception exception)
                        {
                            ExceptionDispatchInfo.Capture(exception).Throw();
                        }
                        else
                        {
                            throw (Exception)bufferedException;
                        }
                    }
                }

                // Produces {"target":{"COL":value,...}}; a reader with no fields yields an empty
                // object under the target key.
                new JsonSerializer().Serialize(new StringWriter(sb),
                    new Dictionary<string, object>
                    {
                        {
                            targetName, d
                        }
                    } );
                return sb.ToString();
            }

            /// <summary>
            /// Loads the whole result set into a DataTable, replaces byte[] columns with "$binary:"
            /// references in a string-typed copy, and serializes the table under the target name.
            /// </summary>
            private async Task<string> ExecuteMultiRecordQueryAsync(string commandText,
                Db2DatabaseConnectorConfiguration db2DatabaseConnectorConfiguration,
                Dictionary<string, object> input, Session session, string targetName,
                Dictionary<Guid, byte[]> responseBinaryData, CancellationToken cancellationToken)
            {
                var sb = new StringBuilder();

                var multiRecordsQuery = new MultiRecordsQuery(commandText);

                using var table = new DataTable();
                await using (var reader =
                    await multiRecordsQuery.ExecuteAsync(session.Connection, session.Transaction, input, db2DatabaseConnectorConfiguration, cancellationToken))
                {
                    object bufferedException = null;
                    try
                    {
                        // Load reads the reader to the end, so every row is held in memory before
                        // any JSON is written.
                        table.Load(reader);
                    }
                    catch (Exception exception)
                    {
                        bufferedException = exception;
                    }
                    if(bufferedException != null)
                    {
                        if (bufferedException is Exception exception)
                        {
                            ExceptionDispatchInfo.Capture(exception).Throw();
                        }
                        else
                        {
                            throw (Exception)bufferedException;
                        }
                    }
                }

                // An empty table is serialized as-is, which Newtonsoft writes as an empty array
                // under the target key.
                if (table.Rows.Count > 0)
                {
                    var binaryColumns = new List<int>();
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        if(table.Columns[i].DataType == typeof(byte[]))
                        {
                            binaryColumns.Add(i);
                        }
                    }

                    if (binaryColumns.Any())
                    { 
                        // Clone copies the schema without rows, so the binary columns can still
                        // change their DataType to string.
                        var ntable = table.Clone();
                        foreach (var i in binaryColumns)
                            ntable.Columns[i].DataType = typeof(string);

                        foreach (DataRow row in table.Rows) 
                        {
                            var ns = ntable.NewRow();
                            for (int i = 0; i < table.Columns.Count; i++)
                            {
                                if (binaryColumns.Contains(i))
                                {
                                    // Only actual byte arrays are swapped for references; DBNull
                                    // and other values in a binary column fall through and are
                                    // copied unchanged.
                                    if(row[i] is byte[] blob)
                                    {
                                        var guid = EnvironmentService.GuidService.NewGuid();
                                        responseBinaryData.Add(guid, blob);
                                        ns[i] = "$binary:" + guid.ToString();
                                        continue;
                                    }
                                }
                                ns[i] = row[i];
                            }
                            ntable.Rows.Add(ns);
                        }
                        // AcceptChanges marks the added rows as unchanged before serialization.
                        ntable.AcceptChanges();
                        // Newtonsoft writes a DataTable as an array of row objects, e.g.
                        // {"target":[{"ID":1,"DATA":"$binary:<guid>"}]}.
                        new JsonSerializer().Serialize(new StringWriter(sb),
                            new Dictionary<string, object>
                            {
                                {
                                    targetName, ntable
                                }
                            } );
                    }
                    else
                    {
                        // With no blob columns the loaded table is serialized directly, in the
                        // same row-array shape.
                        new JsonSerializer().Serialize(new StringWriter(sb),
                            new Dictionary<string, object>
                            {
                                {
                                    targetName, table
                                }
                            } );
                    }
                }
                else
                {
                    new JsonSerializer().Serialize(new StringWriter(sb),
                        new Dictionary<string, object>
                        {
                            {
                                targetName, table
                            }
                        } );
                }

                return sb.ToString();
            }
        }
    }
}
