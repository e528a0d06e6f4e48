/*
 * Executes workflow-backed data sources. Each method turns an execution DTO into a
 * SharedDataSourceWorkflowRequest and sends it through dataSourceService under the session's
 * SittingKey; where a session is needed, it is read from cache first so its credentials and access
 * token can go into the request. ExecuteAsync and ExecutePaginableAsync pass the response to
 * sharedDataSourceMapper, which fills headers, then rows, then groups when requested, into a new
 * result; the paginable path also sends mapped query settings and copies the total count.
 * ExecuteHeadersAsync asks only for the workflow's field names and filters them by a search term,
 * and ExecuteBinaryAsync returns the raw stream.
 */
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Services.Datasource;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using Elberix.Flow.Client.Portal2.Server.Communication.Engine;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Server.Communication.QuerySettings;
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class DataSourceExecutionService : IDataSourceExecutionService
    {
        /// <summary>
        /// Target of every outgoing call here: GetData for table results, GetWorkflowDataFieldNames
        /// for headers and GetBinaryData for streams.
        /// </summary>
        private readonly IDataSourceService dataSourceService;
        /// <summary>
        /// Supplies the BaseSession whose ExternalCredentials and AccessToken are copied into
        /// requests; ExecuteHeadersAsync never reads it.
        /// </summary>
        private readonly ISessionCache cache;
        /// <summary>
        /// Turns workflow responses into result DTOs and maps a paging execution into
        /// SharedQuerySettings.
        /// </summary>
        private readonly ISharedDataSourceMapper sharedDataSourceMapper;

        public DataSourceExecutionService(IDataSourceService dataSourceService, ISessionCache cache, ISharedDataSourceMapper sharedDataSourceMapper)
        {
            this.dataSourceService = dataSourceService ?? throw new ArgumentNullException(nameof(dataSourceService));
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
            this.sharedDataSourceMapper = sharedDataSourceMapper ?? throw new ArgumentNullException(nameof(sharedDataSourceMapper));
        }

        /// <summary>
        /// The session is read before the request is built because the credentials and access token
        /// come from it. The mapper writes headers, rows and groups into the same result object in
        /// that order.
        /// </summary>
        public async Task<DataSourceExecutionResultDto> ExecuteAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution)
        {
            DataSourceExecutionResultDto result = new DataSourceExecutionResultDto();
            BaseSession baseSession = await cache.GetAsync(sessionContext);

            // RowFilter becomes a one-row input table: keys are the field names and values are
            // turned into strings, with null staying null, e.g. {Id: 5, Name: null} gives
            // FieldNames [Id, Name] and Rows [["5", null]]. The pairing relies on Keys and Values
            // enumerating in the same order. Without a filter an empty SharedTable is sent, global
            // variables go only when UseGlobalVariables is set, and a missing credential list is
            // replaced by an empty one.
            var request = new SharedDataSourceWorkflowRequest()
            {
                WorkflowIdentifier = dataSourceExecution.WorkflowId,
                Input = dataSourceExecution.RowFilter != null ? new SharedTable
                {
                    FieldNames = dataSourceExecution.RowFilter.Keys.ToList(),
                    Rows = new List<List<object>> { dataSourceExecution.RowFilter.Values.Select(value => value?.ToString()).Cast<object>().ToList() }
                } : new SharedTable(),
                GlobalVariables = dataSourceExecution.UseGlobalVariables ? dataSourceExecution.GlobalVariables : null,
                LanguageCode = sessionContext.Language,
                ExternalCredentials = baseSession.ExternalCredentials != null
                    ? baseSession.ExternalCredentials.ToList()
                    : new List<Server.Communication.Authentication.SharedExternalCredential>(),
                OutputVariableName = dataSourceExecution.OutputVariable,
                RefreshWorkflowCache = dataSourceExecution.RefreshWorkflowCache,
                AccessToken = baseSession.AccessToken
            };

            SharedDataSourceWorkflowResponse response = await dataSourceService.GetData(sessionContext.SittingKey, request);

            sharedDataSourceMapper.CreateHeaders(response, result);
            sharedDataSourceMapper.CreateRows(response, result);

            // Grouping works on the requested Group and the result already holding headers and
            // rows, so it runs after both.
            if (dataSourceExecution.Group != null)
            {
                sharedDataSourceMapper.CreateGroups(dataSourceExecution.Group, result);
            }

            return result;
        }

        /// <summary>
        /// Builds the same request as ExecuteAsync plus QuerySettings mapped from the paging
        /// execution and the UseIndividualCache flag; the settings are mapped before the session is
        /// read.
        /// </summary>
        public async Task<PaginableDataSourceExecutionResultDto> ExecutePaginableAsync(ISessionContext sessionContext, PaginableDataSourceExecution paginableDataSourceExecution)
        {
            PaginableDataSourceExecutionResultDto result = new PaginableDataSourceExecutionResultDto();

            SharedQuerySettings querySettings = sharedDataSourceMapper.MapQuerySettings(paginableDataSourceExecution);

            var baseSession = await cache.GetAsync(sessionContext);

            var request = new SharedDataSourceWorkflowRequest()
            {
                WorkflowIdentifier = paginableDataSourceExecution.WorkflowId,
                Input = paginableDataSourceExecution.RowFilter != null ? new SharedTable
                {
                    FieldNames = paginableDataSourceExecution.RowFilter.Keys.ToList(),
                    Rows = new List<List<object>> { paginableDataSourceExecution.RowFilter.Values.Select(value => value?.ToString()).Cast<object>().ToList() }
                } : new SharedTable(),
                GlobalVariables = paginableDataSourceExecution.UseGlobalVariables ? paginableDataSourceExecution.GlobalVariables : null,
                LanguageCode = sessionContext.Language,
                OutputVariableName = paginableDataSourceExecution.OutputVariable,
                ExternalCredentials = baseSession.ExternalCredentials == null
                    ? new List<Server.Communication.Authentication.SharedExternalCredential>()
                    : baseSession.ExternalCredentials.ToList(),
                QuerySettings = querySettings,
                AccessToken = baseSession.AccessToken,
                RefreshWorkflowCache = paginableDataSourceExecution.RefreshWorkflowCache,
                UseIndividualCache = paginableDataSourceExecution.UseIndividualCache
            };

            SharedDataSourceWorkflowResponse response = await dataSourceService.GetData(sessionContext.SittingKey, request);

            //with the common result create your own headers, row and group
            sharedDataSourceMapper.CreateHeaders(response, result);
            sharedDataSourceMapper.CreateRows(response, result);
            if (paginableDataSourceExecution.Group != null)
            {
                sharedDataSourceMapper.CreateGroups(paginableDataSourceExecution.Group, result);
            }
            // Total comes from the server's TotalCount, not from the number of rows mapped into
            // this result.
            result.Total = response.TotalCount;

            return result;
        }

        /// <summary>
        /// Reads no session and sends no input; it fetches the field names of the workflow's output
        /// variable and returns them as headers whose code and description are both the field name,
        /// with no rows.
        /// </summary>
        public async Task<DataSourceExecutionResultDto> ExecuteHeadersAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution)
        {
            IList<string> headers = await dataSourceService.GetWorkflowDataFieldNames(
                sessionContext.SittingKey,
                dataSourceExecution.WorkflowId,
                dataSourceExecution.OutputVariable
                );

            DataSourceExecutionResultDto result = new DataSourceExecutionResultDto();

            foreach (var header in headers)
            {
                // With no search terms every field is kept; otherwise only the first term's Value
                // is used, as a case-insensitive substring match, e.g. "id" keeps CustomerId and
                // ID but drops Name.
                if(dataSourceExecution.Search == null || dataSourceExecution.Search.Count == 0)
                {
                    result.Headers.Add(new HeaderDto { ColumnCode = header, ColumnDescription = header } );
                }
                else if (header.ToLower().Contains(dataSourceExecution.Search[0].Value.ToLower()))
                {
                    result.Headers.Add(new HeaderDto { ColumnCode = header, ColumnDescription = header });
                }
            }

            return result;
        }

        /// <summary>
        /// Nulls are rejected with ArgumentException rather than ArgumentNullException. The request
        /// carries only workflow id, input, global variables, language and credentials:
        /// GlobalVariables are sent without any UseGlobalVariables check, and no access token,
        /// output variable or cache flag is set.
        /// </summary>
        public async Task<Stream> ExecuteBinaryAsync(ISessionContext sessionContext, BinaryDataSourceExecution binaryDataSourceExecution)
        {
            if (sessionContext == null)
            {
                throw new ArgumentException(nameof(sessionContext) + " cannot be null");
            }
            if (binaryDataSourceExecution == null)
            {
                throw new ArgumentException(nameof(binaryDataSourceExecution) + " cannot be null");
            }

            BaseSession baseSession = await cache.GetAsync(sessionContext);

            var request = new SharedDataSourceWorkflowRequest()
            {
                WorkflowIdentifier = binaryDataSourceExecution.WorkflowId,
                Input = binaryDataSourceExecution.RowFilter != null ? new SharedTable
                {
                    FieldNames = binaryDataSourceExecution.RowFilter.Keys.ToList(),
                    Rows = new List<List<object>> { binaryDataSourceExecution.RowFilter.Values.Select(value => value?.ToString()).Cast<object>().ToList() }
                } : new SharedTable(),
                GlobalVariables = binaryDataSourceExecution.GlobalVariables,
                LanguageCode = sessionContext.Language,
                ExternalCredentials = baseSession.ExternalCredentials != null
                    ? baseSession.ExternalCredentials.ToList()
                    : new List<Server.Communication.Authentication.SharedExternalCredential>()
            };

            // The stream from GetBinaryData is handed back as is.
            return await dataSourceService.GetBinaryData(sessionContext.SittingKey, request);
        }
    }
}
