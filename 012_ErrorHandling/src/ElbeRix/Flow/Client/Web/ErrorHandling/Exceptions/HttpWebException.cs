/*
 * Extends WebException with an HTTP status code, the component blamed for the error and an
 * optional detail string, so checkers can map different internal failures to one exception type.
 */
using System;
using System.Net;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions
{
    public class HttpWebException : WebException
    {
        /// <summary>
        /// Set only in the constructor, so it always holds a listed code or 500.
        /// </summary>
        public int HttpStatusCode { get; }
        public RootErrorComponent RootErrorComponent { get; set; }
        /// <summary>
        /// A JSON string when built from a user-message error; null when no checker sets it.
        /// </summary>
        public string DetailedMessage { get; set; }

        /// <summary>
        /// Field initializers run before the constructor body, so this list is filled when the
        /// status code is checked.
        /// </summary>
        private readonly int[] _validHttpStatusCodes =
        {
            100,
            101,
            110,
            111,
            200,
            201,
            202,
            204,
            205,
            206,
            207,
            208,
            226,
            301,
            302,
            303,
            304,
            305,
            306,
            307,
            308,
            310,
            400,
            401,
            402,
            403,
            404,
            405,
            406,
            407,
            408,
            409,
            410,
            411,
            412,
            413,
            414,
            415,
            416,
            417,
            418,
            421,
            422,
            423,
            424,
            425,
            426,
            428,
            429,
            431,
            451,
            500,
            501,
            502,
            503,
            504,
            505,
            506,
            507,
            508,
            509,
            510,
            511
        };

        public HttpWebException(string message, int statusCode) : base(message)
        {
            // A linear search checks the code: 409 is listed and kept, while an unlisted code such
            // as 299 or 0 becomes 500.
            HttpStatusCode = Array.FindIndex(_validHttpStatusCodes, x => x == statusCode) > -1 ? statusCode : 500;
        }
    }
}
