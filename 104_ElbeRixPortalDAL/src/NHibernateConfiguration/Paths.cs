using System.Configuration;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
	public class Paths
	{
		public static string PortalDatabasePath
		{
			// An unset PortalDataPath app setting yields a relative path under "\\Database".
			get { return ConfigurationManager.AppSettings["PortalDataPath"] + "\\Database\\portal.db"; }
		}

		public static string PortalDatabaseFolder
		{
			get { return ConfigurationManager.AppSettings["PortalDataPath"] + "\\Database"; }
		}
	}
}
