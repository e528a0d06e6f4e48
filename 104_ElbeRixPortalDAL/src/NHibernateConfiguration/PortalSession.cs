/*
 * Opens a new session from the shared portal session factory, with auto flush before queries and
 * commit.
 */
using NHibernate;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
	public class PortalSession
	{
		public ISession Session { get; private set; }

		public PortalSession()
		{
			this.Session = PortalSessionFactory.Instance.GetSessionFactory().OpenSession();
			this.Session.FlushMode = FlushMode.Auto;
		}
	}
}
