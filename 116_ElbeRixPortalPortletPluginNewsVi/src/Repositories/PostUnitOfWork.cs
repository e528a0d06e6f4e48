/*
 * Gives Post and Comment repositories that share the session of the given PortalSession, and
 * starts a read-committed transaction on that session when none is active. Each repository is
 * created on first access and then reused, so both work in one session and transaction.
 */
namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Repositories
{
    using System.Data;
    using ElbeRix.Portal.DAL.NHibernateConfiguration;
    using DAL.Entities;
    using ElbeRix.Portal.DAL.Repositories;
    using global::NHibernate;


    public class PostUnitOfWork : UnitOfWorkBase
    {
        private RepositoryBase<Post> _postRepository;
        private RepositoryBase<Comment> _commentRepository;

        public PostUnitOfWork(PortalSession portalSession)
        {
            session = portalSession.Session;
            // When a transaction is already active, it is kept and no second one is begun.
            if (!session.Transaction.IsActive)
            {
                session.BeginTransaction(IsolationLevel.ReadCommitted);
            }
        }

        public RepositoryBase<Post> PostRepository
        {
            get { return _postRepository ?? (_postRepository = new RepositoryBase<Post>(session)); }
        }

        public RepositoryBase<Comment> CommentRepository
        {
            get { return _commentRepository ?? (_commentRepository = new RepositoryBase<Comment>(session)); }
        }
    }
}
