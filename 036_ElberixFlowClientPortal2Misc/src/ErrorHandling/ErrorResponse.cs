/*
 * Describes a failed request as immutable values: the failing component's name, HTTP status,
 * detail text, technical info and URI. Instances come only from Create, which passes its arguments
 * unchanged to the private constructor. The constructor turns the RequestTarget into its member
 * name, so callers read a string rather than the enum.
 */
using System;
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;

namespace Elberix.Flow.Client.Portal2.Misc.ErrorHandling
{
    public class ErrorResponse
    {
        public string RootComponent { get; }
        public string DetailedText { get; }
        public string TechnicalInfo { get; }
        public HttpStatusCode ErrorCode { get; }
        public string Uri { get; }
        
        private ErrorResponse(RequestTarget rootComponent, HttpStatusCode errorCode, string detailedText, string technicalInfo, string uri)
        {
            // For example, RequestTarget.Portal2 is stored as "Portal2".
            RootComponent = rootComponent.ToString();
            DetailedText = detailedText;
            TechnicalInfo = technicalInfo;
            ErrorCode = errorCode;
            Uri = uri;
        }
        
        public static ErrorResponse Create(RequestTarget rootComponent, HttpStatusCode errorCode, string detailedText, string technicalInfo, string uri)
        {
            return new ErrorResponse(rootComponent, errorCode, detailedText, technicalInfo, uri);
        }
    }
}
