/*
 * Builds the session factory once, at construction, from the configurator; every session it opens
 * shares the same second-level cache.
 */
namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

using NHibernate;

public class PortalSessionFactory
{
    public ISessionFactory SessionFactory { get; }

    public PortalSessionFactory(NHibernateConfigurator nHibernateConfigurator)
    {
        SessionFactory = nHibernateConfigurator.BuildPortalConfiguration().BuildSessionFactory();
    }
}
