/*
 * Validates responses from the Flow server and from REST calls, returning the payload on success
 * and throwing on failure. Failed REST responses become a Portal2SessionServiceCallException
 * carrying an ErrorResponse, which CheckForPortal2SessionServiceCallException later maps to an
 * HTTP status.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Services
{
    using System.Text.Json;
    using RestSharp;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;
    using Elberix.Flow.Communication;

    public class ResponseValidator : IResponseValidator
    {
        public T Check<T>(FlowServerResponse<T> response)
        {
            // On failure only Failure.DetailText is kept. The exception gets no Details, so the
            // message produced by its checker ends with one space.
            if (response.IsFailure)
            {
                throw new FlowServerCallException(response.Failure.DetailText);
            }

            return response.Result;
        }

        public T Check<T>(IRestResponse response)
        {
            if (response.IsSuccessful)
            {
                // Content is parsed with default System.Text.Json options, so property names must
                // match T's casing exactly.
                return JsonSerializer.Deserialize<T>(response.Content);
            }

            ErrorResponse portal2SessionServiceError;

            try
            {
                // The status description is expected to hold an ErrorResponse as JSON. With
                // default options, names are matched case-sensitively, and ErrorCode and
                // RootComponent are read as numbers.
                portal2SessionServiceError = JsonSerializer.Deserialize<ErrorResponse>(response.StatusDescription);
            }
            catch
            {
                // A null or non-JSON description throws during parsing. This fallback keeps the
                // transport's status code and error message and blames Portal2SessionService.
                portal2SessionServiceError = new ErrorResponse
                {
                    ErrorCode = response.StatusCode,
                    DetailedText = response.ErrorMessage,
                    RootComponent = RootErrorComponent.Portal2SessionService
                };
            }

            throw new Portal2SessionServiceCallException(portal2SessionServiceError);
        }

        public string Check(IRestResponse response)
        {
            // Failure handling is the same as in the generic overload, but a successful body is
            // returned as the raw string without parsing.
            if (!response.IsSuccessful)
            {
                ErrorResponse portal2SessionServiceError;

                try
                {
                    portal2SessionServiceError = JsonSerializer.Deserialize<ErrorResponse>(response.StatusDescription);
                }
                catch
                {
                    portal2SessionServiceError = new ErrorResponse
                    {
                        ErrorCode = response.StatusCode,
                        DetailedText = response.ErrorMessage,
                        RootComponent = RootErrorComponent.Portal2SessionService
                    };
                }

                throw new Portal2SessionServiceCallException(portal2SessionServiceError);
            }
                
            return response.Content;
        }
    }
}
