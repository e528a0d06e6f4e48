/*
 * Opens a session from the shared SQL Server portal factory with auto flush, but only when a
 * non-empty "portal" connection string is configured; otherwise Session stays null.
 */
using System.Configuration;
using NHibernate;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
	public class PortalSqlServerSession
	{
		public ISession Session { get; private set; }

		public PortalSqlServerSession()
		{
			if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["portal"]?.ConnectionString))
			{
				this.Session = PortalSqlServerSessionFactory.Instance.GetSessionFactory().OpenSession();
				this.Session.FlushMode = FlushMode.Auto;
			}
		}
	}
}
