/*
 * Bundles the plugin's repositories around the portal's NHibernate session. The constructor takes
 * the session from PortalSession and starts a ReadCommitted transaction unless one is already
 * active. Each repository is created on its first access and then reused, so all of them share
 * that one session and transaction.
 */
using System.Data;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories
{
    public class DocumentUnitOfWork : UnitOfWorkBase
    {
        private RepositoryBase<Document> documentRepository;
        private RepositoryBase<Node> nodeRepository;
        private RepositoryBase<FlowGroupDocMan> flowGroupDocManRepository;

        public DocumentUnitOfWork(PortalSession portalSession)
        {
            session = portalSession.Session;
            // An already active transaction is joined rather than started again, so work done
            // elsewhere in the same session commits or rolls back together with this one.
            if (!session.Transaction.IsActive)
            {
                session.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
            }
        }

        public RepositoryBase<Document> DocumentRepository
        {
            // The null-coalescing assignment creates the repository on the first read and returns
            // that same instance on every later read.
            get { return documentRepository ?? (documentRepository = new RepositoryBase<Document>(session)); }
        }

        public RepositoryBase<Node> NodeRepository
        {
            get { return nodeRepository ?? ( nodeRepository = new RepositoryBase<Node>(session) ); }
        }

        public RepositoryBase<FlowGroupDocMan> FlowGroupDocManRepository
        {
            get { return flowGroupDocManRepository ?? (flowGroupDocManRepository = new RepositoryBase<FlowGroupDocMan>(session)); }
        }
    }
}
