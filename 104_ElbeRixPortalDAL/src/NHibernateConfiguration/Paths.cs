using System.Configuration;
using System.IO;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
	public class Paths
	{
		public static string PortalDatabasePath
		{
			// An unset PortalDataPath app setting yields a relative path under "Database".
			get { return Path.Combine(PortalDatabaseFolder, "portal.db"); }
		}

		public static string PortalDatabaseFolder
		{
			get { return Path.Combine(ConfigurationManager.AppSettings["PortalDataPath"] ?? "", "Database"); }
		}
	}
}
