/*
 * Runs a paginated data-source query or workflow by sending it, encrypted, to the remote session
 * service and returning the validated result. Execute first decides whether the request may run.
 * Non-workflow requests without a query are completed from the portlet's stored configuration,
 * while requests that carry their own query need an administrator session. It then hands off to
 * ExecuteWithoutSecurityCheck, which serializes, encrypts and posts the request and passes the
 * response to the validator. Callers that use ExecuteWithoutSecurityCheck directly skip every
 * check.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;
using System;
using System.Text.Json;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class PaginableExecutionService : IPaginableExecutionService
    {
        private readonly IApiMessageService apiMessageService;
        private readonly IResponseValidator responseValidator;
        private readonly ISettings settings;
        private readonly ISessionCache cache;
        private readonly IPortletService portletService;
        private readonly IDataSourceConfigurationMapper dataSourceConfigurationMapper;
        private readonly IPortal2SessionServiceRequestBuilder portal2SessionServiceRequestBuilder;
        private readonly RestClient client;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="apiMessageService"></param>
        /// <param name="responseValidator"></param>
        /// <param name="settings"></param>
        /// <param name="cache"></param>
        /// <param name="portletService"></param>
        /// <param name="dataSourceConfigurationMapper"></param>
        /// <param name="portal2SessionServiceRequestBuilder"></param>
        /// <param name="client"></param>
        public PaginableExecutionService(IApiMessageService apiMessageService, IResponseValidator responseValidator, ISettings settings, ISessionCache cache, IPortletService portletService, IDataSourceConfigurationMapper dataSourceConfigurationMapper, IPortal2SessionServiceRequestBuilder portal2SessionServiceRequestBuilder, RestClient client)
        {
            this.apiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
            this.responseValidator = responseValidator ?? throw new ArgumentNullException(nameof(responseValidator));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.dataSourceConfigurationMapper = dataSourceConfigurationMapper ?? throw new ArgumentNullException(nameof(dataSourceConfigurationMapper));
            this.portal2SessionServiceRequestBuilder = portal2SessionServiceRequestBuilder ?? throw new ArgumentNullException(nameof(portal2SessionServiceRequestBuilder));
            this.client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Mutates the passed request: its query, connector, workflow fields and type may be
        /// overwritten from the portlet configuration before it is sent.
        /// </summary>
        public PaginableDataSourceExecutionResultDto Execute(ISessionContext sessionContext, PaginableDataSourceExecutionDto dataSourceExecutionDto)
        {
            // Not a workflow: use the portlet configuration, or check that the user is admin for a given query.
            if (dataSourceExecutionDto.DataSourceType != DatasourceTypeDto.Workflow)
            {
                // Query is not set, use information from portlet configuration
                if (string.IsNullOrEmpty(dataSourceExecutionDto.Query))
                {
                    // Looked up by PortletId only. The stored configuration may describe a query,
                    // a workflow or both, and the mapper may switch the request's type to
                    // Workflow.
                    var configuration = portletService.GetStandardDataSourceConfiguration(dataSourceExecutionDto.PortletId);
                    if (configuration == null)
                    {
                        // No stored configuration means there is nothing to run, so an empty
                        // result is returned without contacting the remote service.
                        return new PaginableDataSourceExecutionResultDto();
                    }
                    dataSourceConfigurationMapper.Map(configuration, dataSourceExecutionDto);
                }
                // When query, check that the user is administrator otherwise throw an exception
                else if (!cache.Get(sessionContext).IsAdmin)
                {
                    // Reached only when the request carries its own query string and the cached
                    // session user is not an administrator; nothing is sent.
                    throw new Exception("You are not allowed to execute a query");
                }
            }


            return ExecuteWithoutSecurityCheck(sessionContext, dataSourceExecutionDto);
        }

        /// <summary>
        /// Performs the remote call with no permission checks, so any query or workflow in the
        /// request is sent as given.
        /// </summary>
        public PaginableDataSourceExecutionResultDto ExecuteWithoutSecurityCheck(ISessionContext sessionContext, PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            // RestSharp's MaxTimeout is in milliseconds, so this is ten minutes. It is set on the
            // shared client, so it stays in force for later requests through the same instance.
            client.Options.MaxTimeout = 600000;

            var relativeAddress = "api/dataSources/pagination/execution";

            var address = settings.Portal2SessionServiceAddress;

            // Adds the separator so the relative path becomes a new segment instead of being
            // joined onto the last segment of the configured base address.
            if (!address.EndsWith("/"))
            {
                address += "/";
            }

            // The whole request, including paging fields and search predicates, is serialized with
            // System.Text.Json default options, so property names keep their C# casing.
            var result = JsonSerializer.Serialize(paginableDataSourceExecutionDto);

            // The body carries this encrypted text rather than the JSON, wrapped in SecretData
            // below.
            var data = apiMessageService.Encrypt(result);

            // The builder receives the full URL, the POST method, the session context and the
            // payload, and returns the request to send.
            var request = portal2SessionServiceRequestBuilder.Get(address + relativeAddress, Method.Post, sessionContext, new SecretData { Data = data });

            var response = client.Execute(request);

            // The validator turns the raw response into the typed result; how failures are
            // reported is decided there.
            return responseValidator.Check<PaginableDataSourceExecutionResultDto>(response);
        }
    }
}
