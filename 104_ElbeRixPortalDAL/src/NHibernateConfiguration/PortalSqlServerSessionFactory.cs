using System;
using NHibernate;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
	public class PortalSqlServerSessionFactory
	{
		/// <summary>
		/// This is our session factory, each session instance will need to use this class to get a copy of ISessionFactory
		/// </summary>
		private readonly ISessionFactory sessionFactory;

		public ISessionFactory GetSessionFactory()
		{
			return this.sessionFactory;
		}

		private PortalSqlServerSessionFactory()
		{
			// Plugin mappings are found here, so assemblies referenced after the first use are not
			// mapped.
			this.sessionFactory = NHibernateConfigurator.BuildPortalSqlServerConfiguration().BuildSessionFactory();
		}

		private static volatile PortalSqlServerSessionFactory instance;
		private static object syncRoot = new Object();

		public static PortalSqlServerSessionFactory Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new PortalSqlServerSessionFactory();
						}
					}
				}

				return instance;
			}
		}
	}
}
