/*
 * Turns an exception into an ErrorResponse; errorSource is used only when no checker recognizes
 * the exception.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Services
{
    using System;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;

    public interface IErrorHandlingService
    {
        ErrorResponse CreateErrorResponse(RootErrorComponent errorSource, Exception ex);
    }
}
