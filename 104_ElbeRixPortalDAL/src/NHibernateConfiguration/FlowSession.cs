/*
 * Wraps one NHibernate session opened from the shared Flow session factory and set to flush
 * automatically.
 */
using NHibernate;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
    public class FlowSession
    {
        private readonly ISession _session;

        /// <summary>
        /// Each instance opens a new session. Closing it is left to whoever gets it from
        /// GetSession.
        /// </summary>
        public FlowSession()
        {
            this._session = FlowSessionFactory.Instance.GetSessionFactory().OpenSession();
            this._session.FlushMode = FlushMode.Auto;
        }

        public ISession GetSession()
        {
            return this._session;
        }
    }
}
