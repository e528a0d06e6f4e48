/*
 * Rethrows an exception that is already an HttpWebException, so it keeps its status, root
 * component and detail rather than being remapped.
 */
using System;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    public class CheckForHttpWebException : IErrorChecker
    {
        #region IErrorChecker Members

        public void Check(Exception ex)
        {
            var httpWebException = ex as HttpWebException;
            if (httpWebException == null)
            {
                return;
            }

            throw ex;
        }

        #endregion
    }
}
