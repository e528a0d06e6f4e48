/*
 * Runs non-workflow data sources through the session service REST API. Each public method hands
 * its execution DTO and a resource path to ExecuteAnyAsync, which serializes the DTO to JSON with
 * System.Text.Json, encrypts the text with apiMessageService and POSTs it as SecretData with
 * headers naming the sitting, user, session, language and device. The reply is returned typed as
 * the requested result DTO, and binary execution is not offered here.
 */
using System.Text.Json;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class QueryExecutionService : IQueryExecutionService
    {
        private readonly IApiMessageService apiMessageService;
        private readonly ISessionServiceRestClient sessionServiceRestClient;

        public QueryExecutionService(IApiMessageService apiMessageService, ISessionServiceRestClient sessionServiceRestClient)
        {
            this.apiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
            this.sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
        }

        public async Task<DataSourceExecutionResultDto> ExecuteAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution)
        {
            return await ExecuteAnyAsync<DataSourceExecution, DataSourceExecutionResultDto>(
                sessionContext,
                dataSourceExecution,
                "api/dataSources/execution");
        }

        /// <summary>
        /// The whole PaginableDataSourceExecution is serialized, so its paging fields travel inside
        /// the encrypted body.
        /// </summary>
        public async Task<PaginableDataSourceExecutionResultDto> ExecutePaginableAsync(ISessionContext sessionContext, PaginableDataSourceExecution paginableDataSourceExecution)
        {
            return await ExecuteAnyAsync<PaginableDataSourceExecution, PaginableDataSourceExecutionResultDto>(
                sessionContext,
                paginableDataSourceExecution,
                "api/dataSources/pagination/execution");
        }

        /// <summary>
        /// Uses the same DTO types as ExecuteAsync; only the resource path differs.
        /// </summary>
        public async Task<DataSourceExecutionResultDto> ExecuteHeadersAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution)
        {
            return await ExecuteAnyAsync<DataSourceExecution, DataSourceExecutionResultDto>(
                sessionContext,
                dataSourceExecution,
                "api/dataSources/headers");
        }

        #region Methods not to be implemented
        /// <summary>
        /// Not supported
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public Task<Stream> ExecuteBinaryAsync(ISessionContext sessionContext, BinaryDataSourceExecution binaryDataSourceExecution)
        {
            // ExecutionService sends binary requests to the workflow service, so this is reached
            // only when the class is called directly.
            throw new NotSupportedException();
        } 
        #endregion

        /// <summary>
        /// T is the request DTO serialized into the body and T1 the type the response is read as.
        /// </summary>
        public async Task<T1> ExecuteAnyAsync<T,T1>(
           ISessionContext sessionContext,
           T dataSourceExecution,
           string resource)
        {
            // Despite its name, messageEncrypted holds the plain JSON; encryptedMessage is the
            // encrypted form that goes into the body.
            var messageEncrypted = JsonSerializer.Serialize(dataSourceExecution);
            var encryptedMessage = apiMessageService.Encrypt(messageEncrypted);

            // Sitting and session keys are sent as strings; user name, language and device id are
            // taken from the context as they are.
            var headers = NcHeaderList
                .New().SittingKey(sessionContext.SittingKey.ToString()).SessionServiceUserName(sessionContext.UserName)
                .SessionKey(sessionContext.SessionKey.ToString()).SessionServiceLanguage(sessionContext.Language)
                .DeviceId(sessionContext.DeviceId);

            // The body is only the SecretData wrapper around the encrypted text, never the plain
            // JSON.
            return await sessionServiceRestClient.ExecutePostAsync<T1>(
                resource,
                null,
                headers,
                new SecretData { Data = encryptedMessage });
        }
    }
}
