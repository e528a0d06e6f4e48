/*
 * Check returns silently for exceptions it ignores and throws HttpWebException for the ones it
 * recognizes.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling
{
    using System;

    internal interface IErrorChecker
    {
        void Check(Exception ex);
    }
}
