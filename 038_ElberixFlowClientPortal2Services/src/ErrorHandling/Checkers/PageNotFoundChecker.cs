/*
 * Turns a PageNotFoundException into a 404 Not Found ErrorResponse blamed on Portal2, with the
 * exception message as detail text. Any other exception, or null, gets null so that other checkers
 * can handle it.
 */
using System;
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Checkers
{
    public class PageNotFoundChecker : IErrorChecker
    {
        public ErrorResponse Check(Exception ex)
        {
            if (!(ex is PageNotFoundException))
            {
                return null;
            }

            return new ErrorResponse()
            {
                ErrorCode = HttpStatusCode.NotFound,
                RootComponent = RootErrorComponent.Portal2,
                DetailedText = ex.Message
            };
        }
    }
}
