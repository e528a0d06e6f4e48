/*
 * Exception the checkers throw to carry an HTTP status, the component blamed and an optional JSON
 * detail into ErrorHandlingService, which catches it. The constructor keeps statusCode only if it
 * appears in _validHttpStatusCodes and otherwise stores 500. For example, 502 stays 502, while 499
 * or 0 becomes 500.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    using System;
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;

    public class HttpWebException : WebException
    {
        private readonly int[] _validHttpStatusCodes =
        {
            100,101,110,111,
            200,201,202,204,205,206,207,208,226,
            301,302,303,304,305,306,307,
            308,310,
            400,401,402,403,404,405,406,407,408,
            409,410,411,412,413,414,415,416,417,418,
            421,422,423,424,425,426,428,429,
            431,451,
            500,501,502,503,504,505,506,507,508,509,
            510,511
        };

        /// <summary>
        /// Set only in the constructor, so it always holds a listed code.
        /// </summary>
        public int HttpStatusCode { get; }
        public RootErrorComponent RootErrorComponent { get; set; }
        public string DetailedMessage { get; set; }
        
        public HttpWebException(string message, int statusCode)
            : base(message)
        {
            HttpStatusCode = Array.FindIndex(_validHttpStatusCodes, x => x == statusCode) > -1
                ? statusCode
                : (int)System.Net.HttpStatusCode.InternalServerError;
        }
    }
}
