/*
 * Narrows the inherited error handling so callers pass only an exception and get back an HttpError
 * attributed to the portal.
 */
using System;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Errors;
using ElbeRix.Framework.Diagnostic.Log;
using NServiceKit.Common.Web;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    public class Portal2ErrorHandlingService : ErrorHandlingService
    {
        public Portal2ErrorHandlingService(INcLogger logger) : base(logger)
        {
        }

        public HttpError CreateResponseAndThrowError(Exception ex)
        {
            // The base overload does all the work; only the component is fixed here.
            return CreateResponseAndThrowError(RootErrorComponent.Portal, ex);
        }
    }
}
