using System;
using NHibernate;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
	public class PortalSessionFactory
	{
		/// <summary>
		/// This is our session factory, each session instance will need to use this class to get a copy of ISessionFactory
		/// </summary>
		private readonly ISessionFactory _sessionFactory;

		public ISessionFactory GetSessionFactory()
		{
			return this._sessionFactory;
		}

		private PortalSessionFactory()
		{
			// Building the factory reads every mapping and is costly, so it runs once per process.
			_sessionFactory = NHibernateConfigurator.BuildPortalConfiguration().BuildSessionFactory();
		}

		private static volatile PortalSessionFactory instance;
		private static object syncRoot = new Object();

		public static PortalSessionFactory Instance
		{
			get
			{
				// Double-checked locking: the outer check skips the lock once built, the inner one
				// stops two threads both building; volatile makes the published instance visible
				// to all threads.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new PortalSessionFactory();
						}
					}
				}

				return instance;
			}
		}
	}
}
