/*
 * Fetches a document from a URL supplied in the request and returns its bytes. Post runs the async
 * ExecuteUrl on the thread pool and blocks until it finishes. ExecuteUrl sends a GET with a new
 * HttpClient and folds the outcome into an ExecResult. HandleFaultyExecutionResponse turns
 * non-success status codes into error text. Exceptions during the request are caught and returned
 * as a message, so Post always gets a result rather than an exception.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using NServiceKit.Common.Web;
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Requests;
using ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Models;
using ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Exceptions;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Services
{
    /// <summary>
    ///     The GenericDocumentViewerUrlStackService.
    /// </summary>
    public class GenericDocumentViewerUrlStackService : Service
    {
        public HttpResult Post(UrlDataViewRequest urlDataRequest)
        {
            // Task.Run starts the async work without the request's synchronization context, so
            // blocking on GetResult does not wait on a continuation that needs that context.
            var execResult = Task.Run(() => ExecuteUrl(urlDataRequest.Url)).GetAwaiter().GetResult();
            if (execResult != null && execResult.Success && execResult.Content != null)
            {
                return new HttpResult(execResult.Content);
            }
            else
            {
                // The collected error text becomes the message of the 204 response.
                return new HttpResult(HttpStatusCode.NoContent, execResult.Error);
            }
        }

        private async Task<ExecResult> ExecuteUrl(string executionUrl)
        {
            // A fresh client is created for each call and disposed once the response has been read
            // or the error built.
            using (var client = new HttpClient())
            {
                try
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, executionUrl);
                    var httpResponse = await client.SendAsync(request).ConfigureAwait(false);
                    // IsSuccessStatusCode covers 200 to 299; every other status is mapped to an
                    // error result instead of being read as content.
                    if (!httpResponse.IsSuccessStatusCode)
                    {
                        return HandleFaultyExecutionResponse(httpResponse, request);
                    }
                    else
                    {
                        var result = new ExecResult();
                        result.Success = true;
                        result.Content = await httpResponse.Content.ReadAsByteArrayAsync();
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // Joins the messages of the whole inner-exception chain, so an outer "A"
                    // wrapping "B" gives "A -> B". Failures inside HandleFaultyExecutionResponse,
                    // such as reading or deserializing a 500 body, also land here.
                    var exceptionMessage = ex.Message;
                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        exceptionMessage += " -> " + ex.Message;
                    }

                    return new ExecResult()
                    {
                        Success = false,
                        Error = exceptionMessage
                    };
                }
            }
        }

        private ExecResult HandleFaultyExecutionResponse(HttpResponseMessage response, HttpRequestMessage request)
        {
            switch (response.StatusCode)
            {
                // A 404 produces the fixed code "FileNotFound" rather than a sentence.
                case HttpStatusCode.NotFound:
                    return new ExecResult()
                    {
                        Success = false,
                        Error = "FileNotFound"
                    };

                case HttpStatusCode.InternalServerError:
                    // The 500 body is expected to be JSON with ExceptionType and ExceptionMessage,
                    // which are copied into the result. Port is the explicit URI port or the
                    // scheme default, for example 443 for https.
                    var responseString = Task.Run(() => response.Content.ReadAsStringAsync()).GetAwaiter().GetResult();
                    var exceptionFileContent = JsonSerializer.DeserializeFromString<GenericDocumentViewerFromUrlException>(responseString);
                    var result = new ExecResult();
                    result.Success = false;
                    result.ExceptionType = exceptionFileContent.ExceptionType;
                    result.InternalMessage = exceptionFileContent.ExceptionMessage;
                    result.Error = $"The server {request.RequestUri.DnsSafeHost} on port {request.RequestUri.Port} responded with an exception of type {exceptionFileContent.ExceptionType}. Reason: {exceptionFileContent.ExceptionMessage}";
                    return result;

                // Other codes report number and reason, for example a 403 gives "Response code:
                // 403. Reason: Forbidden".
                default:
                    return new ExecResult()
                    {
                        Success = false,
                        Error = $"Response code: {(int)response.StatusCode}. Reason: {response.ReasonPhrase}"
                    };
            }
        }
    }
}
