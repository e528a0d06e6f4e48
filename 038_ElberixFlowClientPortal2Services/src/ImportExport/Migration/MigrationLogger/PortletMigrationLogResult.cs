/*
 * One flattened report row: portlet details plus one issue. GetLogs leaves the inherited Issues
 * list empty.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger
{
    public class PortletMigrationLogResult : PortletMigrationLog
    {
        public string Issue { get; set; }

        public bool IsWarning { get; set; }

        public string PortletInternalName { get; set; }
    }
}
