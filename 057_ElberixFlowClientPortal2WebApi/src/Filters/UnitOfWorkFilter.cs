/*
 * Ends the request's database transaction after each action. It commits when the action finished
 * without an exception and rolls back otherwise, then disposes the transaction.
 */
using System;
using Microsoft.AspNetCore.Mvc.Filters;
using Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

namespace Elberix.Flow.Client.Portal2.Web.Api.Filters
{
    public class UnitOfWorkFilter : IActionFilter
    {
        private readonly IPortalSession portalSession;

        public UnitOfWorkFilter(IPortalSession portalSession)
        {
            this.portalSession = portalSession ?? throw new ArgumentNullException(nameof(portalSession));
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
            //Return early if there is no session
            if (portalSession.Session == null)
            {
                return;
            }

            try
            {
                if (context.Exception != null)
                {
                    portalSession.Session.Transaction.Rollback();
                }
                else
                {
                    portalSession.Session.Transaction.Commit();
                }
            }
            catch
            {
                // A failed commit is rolled back and the original exception rethrown, so the
                // caller still sees the failure.
                portalSession.Session.Transaction.Rollback();
                throw;
            }
            finally
            {
                // Runs on every path, including when the rollback in the catch block itself
                // throws.
                portalSession.Session.Transaction.Dispose();
            }
        }

        public void OnActionExecuting(ActionExecutingContext context)
        {
        }
    }
}
