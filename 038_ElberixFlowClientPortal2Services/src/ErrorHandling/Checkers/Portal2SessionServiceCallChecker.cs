/*
 * Returns unchanged the ErrorResponse that ResponseValidator already built into a
 * Portal2SessionServiceCallException, and null for any other exception.
 */
using System;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Exceptions;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Checkers
{
    public class Portal2SessionServiceCallChecker : IErrorChecker
    {
        public ErrorResponse Check(Exception ex)
        {
            return (ex as Portal2SessionServiceCallException)?.Details;
        }
    }
}
