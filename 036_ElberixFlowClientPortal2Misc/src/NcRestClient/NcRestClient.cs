/*
 * Shared request pipeline for the portal's REST clients. Each Execute call builds a RestRequest
 * from resource, parameters, headers, body and timeout, and points the injected RestClient at the
 * subclass's base URL. It then sends the request, decrypts the body when asked, throws
 * NoResponseException or NotFoundException for status 0 or 404, and finally hands the response to
 * the subclass's ValidateResult. Subclasses supply only the target, the base URL and that
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using RestSharp;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.Communication;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient
{
    public abstract class NcRestClient : INcRestClient
    {
        #region Fields

        protected readonly ISettings Settings;
        protected readonly INcJsonConverter Converter;
        protected readonly RequestTarget RequestTarget;
        protected readonly IApiMessageService ApiMessageService;
        protected readonly global::RestSharp.RestClient RestClient;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// All four dependencies are required. The target is fixed once here by calling the
        /// abstract SetRequestTarget, which runs before the derived constructor body, so overrides
        /// must not read derived fields.
        /// </summary>
        protected NcRestClient(ISettings settings, INcJsonConverter converter, IApiMessageService apiMessageService, global::RestSharp.RestClient restClient)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            Converter = converter ?? throw new ArgumentNullException(nameof(converter));
            ApiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
            RestClient = restClient ?? throw new ArgumentNullException(nameof(restClient));
            RequestTarget = SetRequestTarget();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Synchronous shorthand for Execute with GET, using the same pipeline and exceptions.
        /// </summary>
        public T ExecuteGet<T>(string resource, List<NcParameter>? parameters = null, List<NcHeader>? headers = null, object? jsonBody = null, bool decryptContent = false, int? timeout = null)
        {
            return Execute<T>(Method.Get, resource, parameters, headers, jsonBody, decryptContent, timeout);
        }

        public T ExecutePost<T>(string resource, List<NcParameter>? parameters = null, List<NcHeader>? headers = null, object? jsonBody = null, bool decryptContent = false, int? timeout = null)
        {
            return Execute<T>(Method.Post, resource, parameters, headers, jsonBody, decryptContent, timeout);
        }

        /// <inheritdoc />
        public async Task<T> ExecuteGetAsync<T>(string resource, List<NcParameter>? parameters = null, List<NcHeader>? headers = null, object? jsonBody = null, bool decryptContent = false, int? timeout = null)
        {
            return await ExecuteAsync<T>(Method.Get, resource, parameters, headers, jsonBody, decryptContent, timeout);
        }

        /// <inheritdoc />
        public async Task<T> ExecutePostAsync<T>(string resource, List<NcParameter>? parameters = null, List<NcHeader>? headers = null, object? jsonBody = null, bool decryptContent = false, int? timeout = null)
        {
            return await ExecuteAsync<T>(Method.Post, resource, parameters, headers, jsonBody, decryptContent, timeout);
        }

        /// <inheritdoc />
        public T Execute<T>(Method method, string resource, List<NcParameter>? parameters = null, List<NcHeader>? headers = null, object? jsonBody = null, bool decryptContent = false, int? timeout = null)
        {
            // Order matters: the request is built, then the shared RestClient's base URL is set
            // for this target, and only then is the request sent, since the resource is relative
            // to that URL.
            var request = this.PrepareRequest(method, resource, parameters, headers, jsonBody, timeout);
            this.PrepareRestClient();
            var result = RestClient.Execute(request);
            // Only successful bodies are decrypted, through ApiMessageService. Error bodies reach
            // validation as received.
            if (result.IsSuccessful && decryptContent)
            {
                result.Content = DecryptContent(result.Content);
            }
            // Common cases are checked first, so status 0 and 404 throw here and never reach
            // ValidateResult.
            ValidateCommonCases(result);
            return ValidateResult<T>(result);
        }

        /// <inheritdoc />
        public async Task<T> ExecuteAsync<T>(Method method, string resource, List<NcParameter>? parameters = null, List<NcHeader>? headers = null, object? jsonBody = null, bool decryptContent = false, int? timeout = null)
        {
            var request = this.PrepareRequest(method, resource, parameters, headers, jsonBody, timeout);
            this.PrepareRestClient();
            var result = await RestClient.ExecuteAsync(request);
            if (result.IsSuccessful && decryptContent)
            {
                result.Content = DecryptContent(result.Content);
            }
            ValidateCommonCases(result);
            return ValidateResult<T>(result);
        }

        #endregion Methods

        #region Private methods

        private string DecryptContent(string content)
        {
            return ApiMessageService.Decrypt(content);   
        }

        /// <summary>
        /// Sets BaseUrl on the injected client at each call, so requests go to whatever address
        /// GetBaseUrl returns at that moment.
        /// </summary>
        private void PrepareRestClient()
        {
            var url = GetBaseUrl(RequestTarget);
            RestClient.Options.BaseUrl = new Uri(url);
        }
        
        private RestRequest PrepareRequest(Method method, string resource, List<NcParameter>? parameters, List<NcHeader>? headers, object? jsonBody, int? timeout)
        {
            var request = new RestRequest(resource, method);

            headers?.ForEach(h => request.AddHeader(h.Name, h.Value));
            // A parameter without an explicit type goes in the query string. For example,
            // NcParameter("USER_NAME", "a") adds USER_NAME=a to the URL, while one typed as a
            // header keeps that placement.
            parameters?.ForEach(p =>
            {
                if (p.ParameterType.HasValue)
                {
                    request.AddParameter(p.Name, p.Value, p.ParameterType.Value);
                }
                else
                {
                    request.AddParameter(p.Name, p.Value, ParameterType.QueryString);
                }
            });

            // A null body sends no body; any other object is serialized by RestSharp as JSON.
            if (jsonBody != null)
            {
                request.AddJsonBody(jsonBody, "application/json");
            }
            if (timeout.HasValue)
            {
                request.Timeout = timeout.Value;
            }
            return request;
        }
        
        private void ValidateCommonCases(RestResponse result)
        {
            // RestSharp reports status 0 when no HTTP response arrived, such as on a connection
            // failure. The URI falls back to the request's resource when ResponseUri is null.
            if (result.StatusCode == 0)
            {
                throw new NoResponseException(this.RequestTarget, result.ResponseUri?.ToString() ?? result.Request?.Resource);
            }

            // A 404 is handled the same way for every target, before the subclass sees the
            // response.
            if (result.StatusCode == HttpStatusCode.NotFound)
            {
                throw new NotFoundException(this.RequestTarget, result.ResponseUri?.ToString() ?? result.Request?.Resource);
            }
        }

        #endregion Private methods

        #region Abstracts and Virtual Methods

        /// <summary>
        /// Called once from the constructor to fix RequestTarget.
        /// </summary>
        protected abstract RequestTarget SetRequestTarget(); 
        /// <summary>
        /// Receives RequestTarget, though the shown overrides ignore it and return a settings
        /// address.
        /// </summary>
        protected abstract string GetBaseUrl(RequestTarget target);
        /// <summary>
        /// Must return the deserialized result or throw, and runs only after the common checks
        /// pass.
        /// </summary>
        protected abstract T? ValidateResult<T>(RestResponse result);

        #endregion Abstracts and Virtual Methods
    }
}
