/*
 * Signals a 401 from Portal2. One constant message feeds both Exception.Message and the
 * ErrorResponse, so the two always match, and technical info and URI stay empty.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class NcUnauthorizedException : NcException
    {
        private const string Message = "You are not authorized to use api";
        public NcUnauthorizedException() : base(Message)
        {
            this.ErrorResponse = ErrorResponse.Create(RequestTarget.Portal2, HttpStatusCode.Unauthorized, Message, "", "");
        }
    }
}
