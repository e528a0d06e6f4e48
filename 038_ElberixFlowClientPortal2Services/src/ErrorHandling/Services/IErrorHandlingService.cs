/*
 * Contract for turning any exception into an ErrorResponse; ErrorHandlingService implements it.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services
{
    public interface IErrorHandlingService
    {
        ErrorResponse CreateErrorResponse(Exception ex);
    }
}
