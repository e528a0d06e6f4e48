/*
 * Executes one M3 API transaction over REST and turns the HTTP reply into a record trinket for the
 * flow engine. Execute blocks on ExecuteAsync. ExecuteAsync picks the authorizations, builds the
 * request in CreateRequest, resolves an IRestApi from the Unity container, applies runtime auth
 * and sends a GET. For an OAuth password grant it retries once after a 401. HandleResponseV1 or
 * HandleResponseV2, chosen by ApiVersionType, then fills a result with HttpStatusCode,
 * ReasonPhrase, AllHeaders, OK and Error keys, whether the call succeeds, fails or cannot be
 * parsed. All shared state is the four read-only fields set by the constructor.
 */
using Microsoft.Practices.Unity;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.Rest.M3.Configuration;
using ElbeRix.Flow.Connector.Rest.M3.Model;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.Exceptions;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Connector.Rest.M3
{
    /// <summary>
    /// Each instance is bound to one connector's M3 settings, generic REST settings and connector
    /// name, and it reads them on every call without changing them.
    /// </summary>
    public class M3RestApiSource : IApiSourceExtended
    {
        /// <summary>
        /// Used both to resolve a fresh IRestApi per call and to supply the serializer for
        /// MetadataService.
        /// </summary>
        private readonly IUnityContainer container;
        /// <summary>
        /// Drives auth choices, API level (V1 or V2), the URL path prefix, the m3user parameter,
        /// decimal formatting and the shape of OK on error.
        /// </summary>
        private readonly M3RestConnectorConfiguration connectorConfiguration;
        /// <summary>
        /// Passed as a dependency override so the resolved IRestApi uses this connector's REST
        /// settings.
        /// </summary>
        private readonly RestConnectorConfiguration restConnectorConfiguration;
        /// <summary>
        /// Carried into runtime auth and into ClientAuthenticationFailedException so failures name
        /// the connector.
        /// </summary>
        private readonly string connectorName;

        public M3RestApiSource(
            IUnityContainer container,
            M3RestConnectorConfiguration connectorConfiguration,
            RestConnectorConfiguration restConnectorConfiguration,
            string connectorName)
        {
            this.container = container;
            this.connectorConfiguration = connectorConfiguration;
            this.restConnectorConfiguration = restConnectorConfiguration;
            this.connectorName = connectorName;
        }

        /// <summary>
        /// Runs ExecuteAsync on a thread-pool thread and waits for it, so callers get a synchronous
        /// result. GetAwaiter().GetResult() rethrows the original exception rather than an
        /// AggregateException.
        /// </summary>
        public Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
        {
            return Task.Run(async () => await ExecuteAsync(operation, username, password, taskAuthorization, trinkets, tableTrinketFactory)).GetAwaiter().GetResult();
        }

        private async Task<Trinket> ExecuteAsync(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITableTrinketFactory tableTrinketFactory)
        {
            // Only M3RestTransactionDescription operations carry the program (MINM), transaction
            // (TRNM), inputs and outputs that the rest of this class reads. Anything else fails at
            // once.
            if (!(operation is M3RestTransactionDescription transaction))
                throw new Exception("Wrong kind of operation for M3 Rest API");

            // When basic auth is enabled with a runtime username, the caller's task authorizations
            // are discarded entirely. A single BasicAuthorization with the configured runtime
            // credentials replaces them.
            if (connectorConfiguration.Auth.AuthSettings.BasicSettings.Enabled && !string.IsNullOrWhiteSpace(connectorConfiguration.Auth.AuthSettings.BasicSettings.RuntimeUsername))
            {
                taskAuthorization = new List<ITaskAuthorization>
                {
                    new BasicAuthorization
                    {
                        Username = connectorConfiguration.Auth.AuthSettings.BasicSettings.RuntimeUsername,
                        Password = connectorConfiguration.Auth.AuthSettings.BasicSettings.RuntimePassword
                    }
                };
            }

            // Reuses the trinket space directly when it already is a TrinketDictionary; otherwise
            // converts it once so request building can read values by name.
            var dictionary = (trinkets as TrinketDictionary) ?? await trinkets.ToTrinketDictionary();

            var request = await CreateRequest(transaction, dictionary);
            // A new IRestApi is resolved for every call, with overrides for the REST configuration
            // and the authorizations chosen above, so credentials from one execution do not carry
            // into another.
            IRestApi api = container.Resolve<IRestApi>(new DependencyOverride<RestConnectorConfiguration>(restConnectorConfiguration), new DependencyOverride<IEnumerable<ITaskAuthorization>>(taskAuthorization));
            // The first auth pass is made with the final flag false. The retry below passes true.
            await M3RestConnector.ApplyRuntimeAuth(request, connectorConfiguration, api, connectorName, trinkets, username, password, false);
            var httpResponse = api.Get(request);

            // With the authorization_code grant, a 401 cannot be recovered here. It is raised as
            // ClientAuthenticationFailedException carrying the connector name instead of being
            // returned as an Error record.
            if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized &&
                connectorConfiguration.Auth.AuthSettings.OAuthSettings.Enabled &&
                connectorConfiguration.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "authorization_code")
            {
                throw new ClientAuthenticationFailedException()
                {
                    ConnectorName = connectorName
                };
            }

            // With the password grant, auth is applied again with the flag true and the request is
            // resent exactly once. A second 401 reaches the response handler, which reports it as
            // an Unauthorized error.
            if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized &&
                connectorConfiguration.Auth.AuthSettings.OAuthSettings.Enabled &&
                connectorConfiguration.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "password")
            {
                await M3RestConnector.ApplyRuntimeAuth(request, connectorConfiguration, api, connectorName, trinkets, username, password, true);
                httpResponse = api.Get(request);
            }

            Trinket trinket;
            // V1 and V2 replies have different shapes, so the handler must match the API level
            // that CreateRequest used to build the URL.
            if (connectorConfiguration.ApiVersionType == M3RestApiLevel.V2)
                trinket = await HandleResponseV2(api, request, httpResponse, transaction, tableTrinketFactory);
            else
                trinket = await HandleResponseV1(api, request, httpResponse, transaction, tableTrinketFactory);

            return trinket;
        }

        /// <summary>
        /// Builds a GET URL of the form
        /// [path]/m3api-rest[/v2]/execute/PGM/TRN;metadata=false;matrix
        /// params;maxrecs=N[;m3user=..][;returncols=..][?query]. Matrix parameters, maxrecs, m3user
        /// and returncols go in the path with ';' separators. Plain input fields go in an encoded
        /// query string.
        /// </summary>
        private async Task<RestRequest> CreateRequest(M3RestTransactionDescription transaction, TrinketDictionary trinkets)
        {
            // The "/v2" segment must agree with ApiVersionType, which later selects
            // HandleResponseV2 and the JSON Accept header.
            var apiLevel = connectorConfiguration.ApiVersionType == M3RestApiLevel.V2 ? "/v2" : string.Empty;

            // AdditionalPath is trimmed of slashes, so "/erp/" becomes "erp/m3api-rest/...". A
            // null AdditionalPath leaves the URL starting with "/m3api-rest".
            var urlBuilder = new StringBuilder($"{(connectorConfiguration.AdditionalPath?.Trim('/') ?? string.Empty)}/m3api-rest{apiLevel}/execute/{transaction.MINM}/{transaction.TRNM};metadata=false");

            // Matrix parameter values are interpolated as they are, with no URL encoding. A null
            // runtime object produces ";NAME=".
            foreach (M3RestMatrixParameter field in transaction.Inputs.OfType<M3RestMatrixParameter>())
            {
                urlBuilder.Append($";{field.Identifier}={field.GetRuntimeObject(field.DotNetType, trinkets)}");
            }

            // At a minium all requests need to include the maxrecs value.
            urlBuilder.Append($";maxrecs={transaction.Outputs[0]["OK"]["Records"].RowLimit}");
            // SendCurrentUser takes precedence over SendUserProp. The user property path is read
            // with ReadFromExpressionOrThrow, so a missing "user.<UserProp>" value aborts request
            // building.
            if (connectorConfiguration.Auth.AuthSettings.SendM3UserSettings.SendM3UserEnabled)
            {
                if (connectorConfiguration.Auth.AuthSettings.SendM3UserSettings.SendCurrentUser)
                    urlBuilder.Append(";m3user=" + TrinketConvert.ConvertToStringTrinket(await trinkets.Read("userId")).Value);
                else if (connectorConfiguration.Auth.AuthSettings.SendM3UserSettings.SendUserProp)
                    urlBuilder.Append(";m3user=" + TrinketConvert.ConvertToStringTrinket(await trinkets.ReadFromExpressionOrThrow($"user.{connectorConfiguration.Auth.AuthSettings.SendM3UserSettings.UserProp}")).Value);
            }

            // RowIndex is never requested from M3, because the handlers fill it locally: V2 from
            // the loop counter and V1 from MIRecord.RowIndex.
            if (transaction.Outputs[0]["OK"]["Records"].OutputParamterDescriptions.Any(output => !output.Omitted))
            {
                urlBuilder.Append(";returncols=");
                urlBuilder.Append(string.Join(",", transaction.Outputs[0]["OK"]["Records"].OutputParamterDescriptions
                    .Where(output => !output.Omitted && output.Identifier != "RowIndex")
                    .Select(output => output.Identifier)));
            }

            if (transaction.Inputs.Any())
            {
                // ParseQueryString("") returns a collection whose ToString URL-encodes names and
                // values as UTF-8, which is why the query part is built this way rather than by
                // string concatenation.
                NameValueCollection qs = HttpUtility.ParseQueryString("", Encoding.UTF8);

                foreach (M3RestInputFieldDescription input in transaction.Inputs.OfType<M3RestInputFieldDescription>())
                {
                    object value = null;
                    // String-typed inputs mapped to a numeric variable are taken as a decimal
                    // first. ConvertToString then formats them invariantly instead of relying on
                    // the default runtime conversion.
                    if (input.DotNetType == typeof(string))
                    {
                        value = await GetNumericTrinketValueOrNullAsync(input, trinkets);
                    }

                    // The normal runtime conversion applies when no numeric value was found, but
                    // unassigned inputs are skipped and stay null.
                    if (value == null && input.RuntimeValue.Mode != RuntimeMode.Unassigned)
                    {
                        value = input.GetRuntimeObject(input.DotNetType, trinkets);
                    }

                    // Only the exact string "Yes" enables leading zeros. Any other value,
                    // including null, disables them.
                    bool allowLeadingZero = connectorConfiguration.AllowLeadingZerosInDecimals == "Yes";
                    string stringValue = ConvertToString(value, input.DotNetType, allowLeadingZero);

                    // Null values become empty strings in ConvertToString and are left out
                    // entirely, so unset inputs are not sent as empty parameters.
                    if (!string.IsNullOrEmpty(stringValue))
                    {
                        qs.Add(input.Identifier, stringValue);
                    }
                }

                // The '?' is added only when at least one value survived. Inputs CUNO="100" and an
                // unset ITNO give "?CUNO=100".
                if (qs.Count > 0)
                {
                    urlBuilder.Append("?");
                    urlBuilder.Append(qs);
                }
            }

            // The request starts with an empty list of operation security configurations.
            RestRequest request = new RestRequest
            {
                OperationSecurityConfigurations = new List<Connector.Rest.Configuration.OperationSecurityConfiguration>(),
                Url = urlBuilder.ToString()
            };

            // V2 asks M3 for JSON, which is what TryParseResponseV2 deserializes into
            // MIV2JsonResponse.
            if (connectorConfiguration.ApiVersionType == M3RestApiLevel.V2)
            {
                request.Headers.Add(new Tuple<string, string>("Accept", "application/json"));
            }

            return request;
        }

        /// <summary>
        /// Exceptions inside the try, including parse failures and the "Unknown response" and "No
        /// Results" cases, are converted into an OK/Error pair rather than thrown to the caller.
        /// </summary>
        private async Task<Trinket> HandleResponseV2(IRestApi api, RestRequest request, HttpResponseMessage httpResponse, M3RestTransactionDescription transaction, ITableTrinketFactory tableTrinketFactory)
        {
            var resultsDictionary = new Dictionary<string, Trinket>
            {
                {"HttpStatusCode", StringTrinket.Create(((int)httpResponse.StatusCode).ToString()) },
                {"ReasonPhrase", StringTrinket.Create(httpResponse.ReasonPhrase) },
                {"AllHeaders", StringTrinket.Create(httpResponse.Headers.ToString()) }
            };
            MIV2JsonResponse parsedResponse = null;
            try
            {
                // A 401 here is either the retried password-grant call or a non-OAuth call. It is
                // reported as a nil OK with an Unauthorized error.
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resultsDictionary.Add("OK", NilRecordTrinket.Instance);
                    resultsDictionary.Add("Error", CreateError("Unauthorized", string.Empty, "Unauthorized", string.Empty));
                    return new RecordTrinket(resultsDictionary);
                }

                // A reply that parses but reports zero failed and zero successful transactions is
                // treated the same as an unparseable one. Both go to the catch block.
                if (!TryParseResponseV2(api, request, httpResponse, out parsedResponse) || (parsedResponse.NrOfFailedTransactions == 0 && parsedResponse.NrOfSuccessfullTransactions == 0))
                {
                    throw new Exception("Unknown response from M3");
                }

                var responseDictionary = new Dictionary<string, Trinket>();

                // Only the first result's error is considered. A null ErrorMessage means success,
                // and Error becomes a nil record.
                Trinket error = parsedResponse.MIV2Results?.Any() == true && parsedResponse.MIV2Results[0].ErrorMessage != null
                    ? CreateError(parsedResponse.MIV2Results[0].ErrorMessage, parsedResponse.MIV2Results[0].ErrorCode, parsedResponse.MIV2Results[0].ErrorType, parsedResponse.MIV2Results[0].ErrorCfg)
                    : NilRecordTrinket.Instance;

                // In NilRecord mode an M3 error replaces OK with a nil record. In any other mode
                // OK is still built from whatever records came back, and Error is set alongside
                // it.
                if (!error.IsNilRecord() && connectorConfiguration.ErrorResponseFormatType == M3RestResponseOutput.NilRecord)
                {
                    resultsDictionary.Add("OK", NilRecordTrinket.Instance);
                    resultsDictionary.Add("Error", error);
                    return new RecordTrinket(resultsDictionary);
                }

                responseDictionary.Add("Program", StringTrinket.Create(transaction.MINM));
                responseDictionary.Add("Transaction", StringTrinket.Create(transaction.TRNM));

                // Unlike returncols in the URL, these columns include RowIndex, because the table
                // exposes it even though M3 does not return it.
                var columns = transaction.Outputs[0]["OK"]["Records"].OutputParamterDescriptions.Where(output => !output.Omitted).Select(s => s.Identifier).ToList();

                // Only the first result set is turned into rows.
                var results = parsedResponse.MIV2Results?.FirstOrDefault();
                if (results == null)
                    throw new InvalidOperationException("No Results found in response.");

                // Cache the record count once
                var records = results.Records;
                var recordCount = records.Count;

                // Pre-allocate list with expected capacity
                var trinketRows = new List<TrinketRow>(recordCount);

                // RowIndex is zero-based within this reply. With two records and columns
                // [RowIndex, ITNO], the rows are ["0", record 0's ITNO] and ["1", record 1's
                // ITNO].
                for (int i = 0; i < recordCount; i++)
                {
                    var row = new List<StringTrinket>(columns.Count);

                    for (int k = 0; k < columns.Count; k++)
                    {
                        string column = columns[k];
                        // Every other column is looked up by name in the record through its
                        // indexer.
                        row.Add(column == "RowIndex"
                            ? StringTrinket.Create(i.ToString())
                            : StringTrinket.Create(records[i][column]));
                    }

                    trinketRows.Add(new TrinketRow(row));
                }

                // An in-memory reader over the built rows lets the factory create the Records
                // table from the non-omitted columns.
                var reader = new MemoryTableReader(columns, trinketRows);
                var recordsTrinket = await tableTrinketFactory.CreateTableTrinket(reader, columns);
                responseDictionary.Add("Records", recordsTrinket);
                resultsDictionary.Add("OK", new RecordTrinket(responseDictionary));
                resultsDictionary.Add("Error", error);
            }
            catch (Exception exception)
            {
                // The indexer is used rather than Add, because the try block may already have
                // added OK before failing. In non-NilRecord mode, callers still get Program,
                // Transaction and an empty Records table.
                resultsDictionary["OK"] = connectorConfiguration.ErrorResponseFormatType != M3RestResponseOutput.NilRecord
                    ? new RecordTrinket(new TrinketDictionary(new Dictionary<string, Trinket>
                    {
                        {"Program", StringTrinket.Create(transaction.MINM) },
                        {"Transaction", StringTrinket.Create(transaction.TRNM) },
                        {"Records", TableTrinket.Empty() }
                    }))
                    : NilRecordTrinket.Instance;
                // A parsed M3 error is preferred. Otherwise the exception message is reported, for
                // example "Unknown response from M3" or "No Results found in response."
                resultsDictionary["Error"] = parsedResponse?.MIV2Results?.Any() == true && parsedResponse.MIV2Results[0].ErrorMessage != null ? CreateError(parsedResponse.MIV2Results[0].ErrorMessage, parsedResponse.MIV2Results[0].ErrorCode, parsedResponse.MIV2Results[0].ErrorType, parsedResponse.MIV2Results[0].ErrorCfg) : CreateError(exception.Message, string.Empty, "Unknown error", string.Empty);
            }
            return new RecordTrinket(resultsDictionary);
        }

        /// <summary>
        /// Same contract as HandleResponseV2, except that an unparseable reply is parsed a second
        /// time as a plain ErrorMessage. Program and Transaction come from the reply rather than
        /// from the transaction description.
        /// </summary>
        private async Task<Trinket> HandleResponseV1(IRestApi api, RestRequest request, HttpResponseMessage httpResponse, M3RestTransactionDescription transaction, ITableTrinketFactory tableTrinketFactory)
        {
            var resultsDictionary = new Dictionary<string, Trinket>
            {
                {"HttpStatusCode", StringTrinket.Create(((int)httpResponse.StatusCode).ToString()) },
                {"ReasonPhrase", StringTrinket.Create(httpResponse.ReasonPhrase) },
                {"AllHeaders", StringTrinket.Create(httpResponse.Headers.ToString()) }
            };
            MIResponse parsedResponse = null;
            try
            {
                // Mirrors the V2 handling: a 401 gives a nil OK and an Unauthorized error.
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resultsDictionary.Add("OK", NilRecordTrinket.Instance);
                    resultsDictionary.Add("Error", CreateError("Unauthorized", string.Empty, "Unauthorized", string.Empty));
                    return new RecordTrinket(resultsDictionary);
                }

                // TryParseResponseV1 also succeeds for the alternate error shape, returning an
                // MIResponse with no records and an ErrorMessage filled in.
                if (!TryParseResponseV1(api, request, httpResponse, transaction.MINM, transaction.TRNM, out parsedResponse))
                {
                    throw new Exception("Unknown response from M3");
                }

                var responseDictionary = new Dictionary<string, Trinket>();
                // A non-null ErrorMessage means M3 reported an error, even when the reply parsed
                // as a normal MIResponse.
                Trinket error = parsedResponse.ErrorMessage != null
                    ? CreateError(parsedResponse.ErrorMessage.Message, parsedResponse.ErrorMessage.Code, parsedResponse.ErrorMessage.Type, parsedResponse.ErrorMessage.Cfg)
                    : NilRecordTrinket.Instance;

                if (!error.IsNilRecord() && connectorConfiguration.ErrorResponseFormatType == M3RestResponseOutput.NilRecord)
                {
                    resultsDictionary.Add("OK", NilRecordTrinket.Instance);
                    resultsDictionary.Add("Error", error);
                    return new RecordTrinket(resultsDictionary);
                }

                responseDictionary.Add("Program", StringTrinket.Create(parsedResponse.Program));
                responseDictionary.Add("Transaction", StringTrinket.Create(parsedResponse.Transaction));

                var columns = transaction.Outputs[0]["OK"]["Records"].OutputParamterDescriptions.Where(output => !output.Omitted).Select(s => s.Identifier).ToList();

                var trinketRows = new List<TrinketRow>();
                // Each MIRecord becomes one row in output-description order. RowIndex comes from
                // the record itself, not from a counter as in V2.
                foreach (MIRecord miRecord in parsedResponse.MIRecords)
                {
                    trinketRows.Add(new TrinketRow(transaction.Outputs[0]["OK"]["Records"].OutputParamterDescriptions.Where(x => !x.Omitted).Select(op => op.Identifier == "RowIndex" ? StringTrinket.Create(miRecord.RowIndex) : StringTrinket.Create(miRecord[op.Identifier]))));
                }

                var reader = new MemoryTableReader(columns, trinketRows);
                var recordsTrinket = await tableTrinketFactory.CreateTableTrinket(reader, columns);
                responseDictionary.Add("Records", recordsTrinket);
                resultsDictionary.Add("OK", new RecordTrinket(responseDictionary));
                resultsDictionary.Add("Error", error);
            }
            catch (Exception)
            {
                // As in V2, the indexer overwrites any OK set before the failure.
                resultsDictionary["OK"] = connectorConfiguration.ErrorResponseFormatType != M3RestResponseOutput.NilRecord
                    ? new RecordTrinket(new TrinketDictionary(new Dictionary<string, Trinket>
                    {
                        {"Program", StringTrinket.Create(transaction.MINM) },
                        {"Transaction", StringTrinket.Create(transaction.TRNM) },
                        {"Records", TableTrinket.Empty() }
                    }))
                    : NilRecordTrinket.Instance;

                // A second parse is attempted on the same HTTP response. If it also fails, the
                // error message includes the exception's stack trace.
                try
                {
                    if (parsedResponse?.ErrorMessage != null)
                    {
                        resultsDictionary["Error"] = CreateError(parsedResponse.ErrorMessage.Message, parsedResponse.ErrorMessage.Code, parsedResponse.ErrorMessage.Type, parsedResponse.ErrorMessage.Cfg);
                    }
                    else
                    {
                        //we couldnt parse the error message as an MIResponse since M3 responded with HTML or string channel error message
                        ErrorMessage error = api.ParseResponse<ErrorMessage>(request, httpResponse);
                        // The fallback ErrorMessage is passed through CreateError, so null fields
                        // get their defaults.
                        resultsDictionary["Error"] = CreateError(error.Message, error.Code, error.Type, error.Cfg);
                    }
                }
                catch (Exception e)
                {
                    resultsDictionary["Error"] = CreateError(e.Message + Environment.NewLine + e.StackTrace, string.Empty, "Unknown error", string.Empty);
                }
            }

            return new RecordTrinket(resultsDictionary);
        }

        /// <summary>
        /// Null parts never reach StringTrinket: a missing message becomes "Unknown error", and a
        /// missing code, type or cfg becomes an empty string. The Error record therefore always has
        /// four string fields.
        /// </summary>
        private Trinket CreateError(string message, string code, string type, string cfg)
        {
            return new RecordTrinket(new Dictionary<string, Trinket>
            {
                {"Message", StringTrinket.Create(message ?? "Unknown error") },
                {"Code", StringTrinket.Create(code ?? string.Empty) },
                {"Type", StringTrinket.Create(type ?? string.Empty) },
                {"Cfg", StringTrinket.Create(cfg ?? string.Empty) }
            });
        }

        /// <summary>
        /// Any exception from deserialization is swallowed and reported as false with a null
        /// response. The caller then raises its own "Unknown response" exception.
        /// </summary>
        private bool TryParseResponseV2(IRestApi api, RestRequest request, HttpResponseMessage httpResponse, out MIV2JsonResponse response)
        {
            try
            {
                response = api.ParseResponse<MIV2JsonResponse>(request, httpResponse);
                return true;
            }
            catch
            {
                response = null;
                return false;
            }
        }

        /// <summary>
        /// M3 can answer with an error shape that does not deserialize as MIResponse. That shape is
        /// tried second and wrapped into an MIResponse with an empty record list and the given
        /// program and transaction names, so HandleResponseV1 treats it as an ordinary M3 error.
        /// </summary>
        private bool TryParseResponseV1(IRestApi api, RestRequest request, HttpResponseMessage httpResponse, string program, string transaction, out MIResponse response)
        {
            try
            {
                response = api.ParseResponse<MIResponse>(request, httpResponse);
                return true;
            }
            catch
            {
                //handle the screwed up error that is returned as a <MIResponse />
                try
                {
                    MIScrewedUpErrorMessage error = api.ParseResponse<MIScrewedUpErrorMessage>(request, httpResponse);
                    response = new MIResponse
                    {
                        MIRecords = new List<MIRecord>(),
                        Program = program,
                        Transaction = transaction,
                        ErrorMessage = new ErrorMessage
                        {
                            Cfg = error.Cfg,
                            Code = error.Code,
                            Message = error.Message,
                            Type = error.Type
                        }
                    };
                    // Returning true here means the caller sees an ErrorMessage and follows the
                    // normal error path, not the catch block.
                    return true;
                }
                catch { }
                // Both parse attempts failed.
                response = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the decimal only for expression (variable) mappings that resolve to a
        /// NumericTrinket with a value; every other case gives null so the caller falls back to its
        /// normal conversion.
        /// </summary>
        private async Task<object> GetNumericTrinketValueOrNullAsync(M3RestInputFieldDescription input, ITrinketSpace trinkets)
        {
            // Only VariableMapping is considered, and the switch needs no default because every
            // other mode falls through to the final null.
            switch (input.RuntimeValue.Mode)
            {
                case RuntimeMode.VariableMapping:
                    var mappingExpression = input.RuntimeValue?.MappingExpression;
                    if (string.IsNullOrEmpty(mappingExpression))
                    {
                        return null;
                    }

                    // A mapping expression that cannot be resolved throws here. The exception
                    // propagates out of CreateRequest, so the transaction is never sent.
                    var t = await trinkets.ReadFromExpressionOrThrow(mappingExpression);
                    if (t is NumericTrinket numericTrinket)
                    {
                        // A NumericTrinket without a value is treated like a non-numeric value and
                        // falls back to the normal conversion.
                        if (numericTrinket.Value.HasValue)
                        {
                            return numericTrinket.Value.Value;
                        }
                    }
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Decimals always use the invariant culture, so 1234.5m becomes "1234.5" even when the
        /// thread culture uses a comma separator.
        /// </summary>
        public static string ConvertToString(object obj, Type targetType, bool allowLeadingZero)
        {
            if (obj == null)
                return string.Empty;

            if (obj is decimal decimalValue)
                return decimalValue.ToString(CultureInfo.InvariantCulture);

            // A string bound for a decimal field is returned untouched when leading zeros are
            // allowed. Otherwise it is normalized through NumericTrinket when it parses, and
            // returned as it is when it does not.
            if (obj is string strValue && targetType == typeof(decimal))
            {
                if (allowLeadingZero)
                    return strValue;

                if (NumericTrinket.TryParse(strValue, out var parsedDecimal))
                    return parsedDecimal.DecimalValue.ToString(CultureInfo.InvariantCulture);

                return strValue;
            }

            // Every other type, including other numeric types, uses its own ToString and is
            // therefore culture-dependent.
            return obj.ToString();
        }

        /// <summary>
        /// Each access builds a new metadata service, with a serializer resolved from the
        /// container.
        /// </summary>
        public IApiConnectorMetadataService MetadataService => new M3RestMetadataService(container.Resolve<ISerializer>());
    }
}
