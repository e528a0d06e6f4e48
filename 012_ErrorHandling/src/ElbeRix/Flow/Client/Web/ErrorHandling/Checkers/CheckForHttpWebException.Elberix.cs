/*
 * Rethrows an HttpWebException unchanged, so its status, component and detailed message reach
 * ErrorHandlingService exactly as its thrower set them.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForHttpWebException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is HttpWebException))
            {
                return;
            }

            throw ex;
        }
    }
}
