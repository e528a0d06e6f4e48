/*
 * Hands out an NHibernate ISession for data access.
 */
using NHibernate;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
    public interface INHibernateSessionFactory
    {
        ISession GetSession();
    }
}
