/*
 * Maps a SessionException to an HttpWebException chosen by its Level, without setting a root
 * component; other exceptions return without effect.
 */
using System;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    /// <summary>
    /// Maps session problems to 401 for an invalid sitting and 403 for an inactive one.
    /// </summary>
    public class CheckForSessionException : IErrorChecker
    {
        #region IErrorChecker Members

        public void Check(Exception ex)
        {
            var sessionException = ex as SessionException;
            if (sessionException == null)
            {
                return;
            }

            // Any Level other than these two falls through and the method returns normally, so no
            // HttpWebException is thrown for it.
            if (sessionException.Level == SessionExceptionLevel.InvalidSitting)
            {
                throw new HttpWebException(ex.Message, 401);
            }

            // This checker uses 403 for an inactive sitting, while the user-message checker uses
            // 409 for the same condition.
            if (sessionException.Level == SessionExceptionLevel.InactiveSitting)
            {
                throw new HttpWebException(ex.Message, 403);
            }
        }

        #endregion
    }
}
