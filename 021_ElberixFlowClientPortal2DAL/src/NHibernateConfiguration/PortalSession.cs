/*
 * Holds one NHibernate session taken from the shared session factory; Session stays null until
 * Open runs, and each call to Open replaces it with a new session.
 */
namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

using NHibernate;

public class PortalSession : IPortalSession
{
    public ISession Session { get; private set; }

    private readonly PortalSessionFactory portalSessionFactory;

    public PortalSession(PortalSessionFactory portalSessionFactory)
    {
        this.portalSessionFactory = portalSessionFactory ?? throw new ArgumentNullException(nameof(portalSessionFactory));
    }

    public void Open()
    {
        Session = portalSessionFactory.SessionFactory.OpenSession();
    }
}
