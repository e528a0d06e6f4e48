/*
 * Gives the external call code one NHibernate session with an open read-committed transaction,
 * plus lazily built repositories for the call table and its three child tables. The constructor
 * takes the session from the portal session and starts the transaction. Callers add or load
 * entities through the repositories and then Commit, inherited from UnitOfWorkBase. The HTTP
 * service calls CreateAdditionalTransaction after a Commit before it makes further changes. All
 * repositories share the one session, so an entity loaded through any of them is tracked by the
 * same unit of work.
 */
using System.Data;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Repositories
{
    public class ExternalCallUnitOfWork : UnitOfWorkBase
    {
        private RepositoryBase<HttpCall> httpCallRepository;
        private RepositoryBase<HttpCallFlowExecution> httpCallFlowExecutionRepository;
        private RepositoryBase<HttpCallFormData> httpCallFormDataRepository;
        private RepositoryBase<HttpCallQueryData> httpCallQueryDataRepository;

        public ExternalCallUnitOfWork(PortalSqlServerSession portalSession)
        {
            // With no NHibernate session on the portal session nothing is assigned here and no
            // transaction is started.
            if (portalSession.Session != null)
            {
                session = portalSession.Session;
                this.CreateAdditionalTransaction();
            }
        }

        public void CreateAdditionalTransaction()
        {
            // Begins a transaction only when none is active, so repeated calls keep the current
            // one; after a Commit it opens a fresh one.
            if (!session.Transaction.IsActive)
            {
                session.BeginTransaction(IsolationLevel.ReadCommitted);
            }
        }

        /// <summary>
        /// Built on first access and reused afterwards, always bound to the shared session; the
        /// other three repositories follow the same pattern.
        /// </summary>
        public RepositoryBase<HttpCall> HttpCallRepository
        {
            get
            {
                if (httpCallRepository == null)
                {
                    this.httpCallRepository = new RepositoryBase<HttpCall>(session);
                }

                return this.httpCallRepository;
            }
        }

        public RepositoryBase<HttpCallFormData> HttpCallFormDataRepository
        {
            get
            {
                if (httpCallFormDataRepository == null)
                {
                    this.httpCallFormDataRepository = new RepositoryBase<HttpCallFormData>(session);
                }

                return this.httpCallFormDataRepository;
            }
        }

        public RepositoryBase<HttpCallQueryData> HttpCallQueryDataRepository
        {
            get
            {
                if (httpCallQueryDataRepository == null)
                {
                    this.httpCallQueryDataRepository = new RepositoryBase<HttpCallQueryData>(session);
                }

                return this.httpCallQueryDataRepository;
            }
        }

        public RepositoryBase<HttpCallFlowExecution> HttpCallFlowExecutionRepository
        {
            get
            {
                if (httpCallFlowExecutionRepository == null)
                {
                    this.httpCallFlowExecutionRepository = new RepositoryBase<HttpCallFlowExecution>(session);
                }

                return this.httpCallFlowExecutionRepository;
            }
        }
    }
}
