/*
 * Builds the Flow session factory once from NHibernateConfigurator's configuration and hands the
 * same ISessionFactory to every caller.
 */
using NHibernate;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
    public class FlowSessionFactory
    {
        private static volatile FlowSessionFactory instance;
        private static readonly object syncRoot = new object();

        private readonly ISessionFactory _sessionFactory;

        public ISessionFactory GetSessionFactory()
        {
            return this._sessionFactory;
        }

        private FlowSessionFactory()
        {
            this._sessionFactory = NHibernateConfigurator.BuildFlowConfiguration().BuildSessionFactory();
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance is built, and
        /// the inner check stops two threads that both saw null from building it twice. If the
        /// constructor throws, instance stays null and the next access tries again.
        /// </summary>
        public static FlowSessionFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FlowSessionFactory();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
