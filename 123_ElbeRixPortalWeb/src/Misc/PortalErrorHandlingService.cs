/*
 * Error handling service for the portal that fills in RootErrorComponent.Portal, so callers pass
 * only the exception to the inherited overload and receive its HttpError.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Errors;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Framework.Diagnostic.Log;
using NServiceKit.Common.Web;
using System;

namespace ElbeRix.Portal.Web.Misc
{
    public class PortalErrorHandlingService : ErrorHandlingService
    {
        public PortalErrorHandlingService(INcLogger logger) : base(logger)
        {
        }

        public HttpError CreateResponseAndThrowError(Exception ex)
        {
            return CreateResponseAndThrowError(RootErrorComponent.Portal, ex);
        }
    }
}
