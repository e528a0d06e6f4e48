/*
 * Contract for checkers that inspect an exception, then either throw an HttpWebException or
 * return.
 */
using System;

namespace ElbeRix.Flow.Client.Web.ErrorHandling
{
    public interface IErrorChecker
    {
        void Check(Exception ex);
    }
}
