/*
 * Contract for one checker: return an ErrorResponse for an exception it recognises, otherwise
 * null.
 */
using System;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling
{
    public interface IErrorChecker
    {
        ErrorResponse Check(Exception ex);
    }
}
