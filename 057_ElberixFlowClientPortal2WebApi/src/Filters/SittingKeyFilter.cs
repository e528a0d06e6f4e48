/*
 * Before each action, asks the flow server to validate the caller's sitting key. If the request
 * path contains one of the listed segments, the action runs without any check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Framework.Common.Extensions;

namespace Elberix.Flow.Client.Portal2.Web.Api.Filters
{
    public class SittingKeyFilter : IAsyncActionFilter
    {
        private readonly IHeaders headers;
        private readonly IHeadersReader headersReader;
        private readonly IFlowServerRestClient flowServerRestClient;

        /// <summary>
        /// Matched against whole path segments with exact, case-sensitive equality:
        /// "/api/proxymachine" splits into "", "api" and "proxymachine" and is skipped, while
        /// "/api/ProxyMachine" or "/api/proxymachines" is validated.
        /// </summary>
        private readonly List<string> requestsToSkip = new List<string>
        {
            "diagnostics",
            "applicationSettings",
            "credentials",
            "sessions",
            "Load",
            "Unload",
            "RenderThumbnailImages",
            "Bookmarks",
            "RenderPdfPages",
            "Download",
            "map",
            "translations",
            "tableWithOperationExecution",
            "proxymachine",
            "binary",
            "sso",
            "installationInfo",
            "pushEvents"
        };

        public SittingKeyFilter(IHeaders headers, IHeadersReader headersReader, IFlowServerRestClient flowServerRestClient)
        {
            this.headers = headers ?? throw new ArgumentNullException(nameof(headers));
            this.headersReader = headersReader ?? throw new ArgumentNullException(nameof(headersReader));
            this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
        }

        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var pathSegments = context.HttpContext.Request.Path.Value.Split('/');
            if (requestsToSkip.Any(requestToSkip => pathSegments.Contains(requestToSkip)))
            {
                await next();
                return;
            }

            if (!headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.SittingKey))
            {
                // A missing sitting key header fails the request rather than skipping validation.
                throw new NcUnauthorizedException();
            }

            // new Guid throws FormatException on a malformed header value; the parsed key is sent
            // to the flow server in its ToShortGuid form.
            var headerList = NcHeaderList.New().SittingKey(new Guid(headersReader.GetValue(context.HttpContext.Request.Headers, headers.SittingKey)).ToShortGuid());

            // The returned string is discarded; the action is reached only after this call
            // completes without throwing.
            await flowServerRestClient.ExecuteGetAsync<string>("ValidateSitting", null, headerList);

            await next();
        }
    }
}
