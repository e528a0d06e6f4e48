/*
 * Holds the tab, container, name and type shown for one migrated portlet, together with the issues
 * logged against it.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger
{
    public class PortletMigrationLog
    {
        public PortletMigrationLog()
        {
            this.Issues = new List<Issue>();
        }

        public string TabName { get; set; }

        public string ContainerName { get; set; }

        public string PortletName { get; set; }

        public string PortletType { get; set; }

        /// <summary>
        /// New does not set this and the logger never reads it, so it stays 0 there.
        /// </summary>
        public int OldId { get; set; }

        /// <summary>
        /// Created in the constructor so it is never null. Callers add to this same list instance.
        /// </summary>
        public List<Issue> Issues { get; }

        public static PortletMigrationLog New(string tabName, string containerName, string portletName,
            string portletType)
        {
            return new PortletMigrationLog
            {
                TabName = tabName,
                ContainerName = containerName,
                PortletName = portletName,
                PortletType = portletType
            };
        }
    }
}
