/*
 * Wraps a fully built ErrorResponse, which ResponseValidator creates for failed REST calls. The
 * base message is its DetailedText, and Details is what Portal2SessionServiceCallChecker hands
 * back as is.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Exceptions
{
    public class Portal2SessionServiceCallException : Exception
    {
        public ErrorResponse Details { get; set; }
        public Portal2SessionServiceCallException(ErrorResponse errorResponse) : base(errorResponse.DetailedText)
        {
            Details = errorResponse;
        }
    }
}
