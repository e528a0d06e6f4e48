/*
 * Before each controller action runs, this filter checks the caller's sitting header against the
 * Flow server. A request passes untouched if its path contains a skip-listed segment. Otherwise a
 * missing header throws AuthorizationException. If the header is present, its GUID is re-encoded
 * in short form and sent to the server's ValidateSitting resource through a new RestSharp client.
 * A transport failure, or a failure flag in the reply body, is turned into a
 * FlowServerCallException that stops the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Exceptions;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Framework.Common.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Web.Api.Filters
{
    public class AuthFilter : IActionFilter
    {
        private readonly ISettings settings;
        private readonly IHeaders headers;
        private readonly IHeadersReader headersReader;
        private readonly INcJsonConverter converter;

        /// <summary>
        /// Entries are compared exactly and case-sensitively against whole path segments. So
        /// "sessions" skips /api/sessions/5, but not /api/Sessions or /api/sessionsList.
        /// </summary>
        private readonly List<string> requestsToSkip = new List<string>
        {
            "diagnostics", "applicationSettings", "credentials", "sessions", // diag + auth
            "Load", "Unload", "RenderThumbnailImages", "RenderPdfPages", "Download", // file handler
            "map", "translations", "tableWithOperationExecution", // misc
            "machine", "binary", // plugins
            "sso", // sso
            "installationInfo", // sys info
            "pushEvents" // signalr
        };

        public AuthFilter(
            ISettings settings, IHeaders headers, IHeadersReader headersReader, INcJsonConverter converter)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.headers = headers ?? throw new ArgumentNullException(nameof(headers));
            this.headersReader = headersReader ?? throw new ArgumentNullException(nameof(headersReader));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>
        /// Left empty because the check only needs to run before the action.
        /// </summary>
        public void OnActionExecuted(ActionExecutedContext context)
        {
        }

        public void OnActionExecuting(ActionExecutingContext context)
        {
            // Empty entries are dropped, so "/api/files/Load/" yields the segments api, files and
            // Load.
            var pathSegments = context.HttpContext.Request.Path.Value
                .Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (requestsToSkip.Any(requestToSkip => pathSegments.Contains(requestToSkip, StringComparer.Ordinal)))
            {
                return;
            }

            var hasValidationHeader = headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.SittingKey);
            if (!hasValidationHeader)
            {
                // Thrown before any server call, so a request without the header never reaches the
                // Flow server.
                throw new AuthorizationException();
            }

            var client = InitClient();
            var request = PrepareRequest(context);
            var response = ExecuteRequest(client, request);
            AnalyzeResponse(response);
        }

        private RestClient InitClient()
        {
            // A fresh client is built for every checked request, and the relative
            // "ValidateSitting" resource is resolved against the configured server address.
            return new RestClient(settings.FlowServerAddress);
        }

        private RestRequest PrepareRequest(ActionExecutingContext context)
        {
            var request = new RestRequest("ValidateSitting");

            // The header value must parse as a GUID, or the Guid constructor throws before any
            // request is sent.
            request.AddHeader(headers.SittingKey,
                new Guid(headersReader
                        .GetValue(context.HttpContext.Request.Headers, headers.SittingKey))
                    .ToShortGuid());

            return request;
        }

        private static IRestResponse ExecuteRequest(RestClient client, RestRequest request)
        {
            return client.Execute(request);
        }

        private void AnalyzeResponse(IRestResponse response)
        {
            if (response.StatusCode == 0) // ie internal https connection exception
            {
                throw new FlowServerCallException(
                    FlowServerFailureReason.Communication, response.ErrorMessage);
            }

            // Any non-zero status, including HTTP error codes, is judged only by the IsFailure
            // flag in the body. On failure, the body is deserialized a second time to read the
            // failure's reason and detail text.
            var isFailure = converter.DeserializeObject<FlowServerResponse<string>>(response.Content).IsFailure;

            if (isFailure)
            {
                var flowServerResponse = DeserializeContent(response);
                throw new FlowServerCallException(
                    flowServerResponse.Failure.Reason, flowServerResponse.Failure.DetailText);
            }
        }

        private FlowServerResponse<string> DeserializeContent(IRestResponse response)
        {
            return converter.DeserializeObject<FlowServerResponse<string>>(response.Content);
        }
    }
}
