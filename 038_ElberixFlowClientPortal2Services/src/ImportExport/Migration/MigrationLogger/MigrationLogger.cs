/*
 * Collects migration issues per portlet, keyed by the portlet's internal name. Portlets must be
 * registered first, either from the exported tab tree or one by one, because Log drops issues for
 * unknown names. LogGeneralWarnings adds fixed pseudo-portlets that carry notes per portlet type.
 * GetLogs then flattens everything into one row per issue, and IsAnyErrorInPortlet checks the
 * flags of a single key.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger
{
    public class MigrationLogger : IMigrationLogger
    {
        /// <summary>
        /// Holds one entry per internal name and is shared by every method. It is never cleared, so
        /// one instance accumulates everything registered on it.
        /// </summary>
        private readonly Dictionary<string, PortletMigrationLog> logs =
            new Dictionary<string, PortletMigrationLog>();

        public void RegisterPortlets(IList<ExportDto<TabExportDto>> tabs)
        {
            // Walks tab, section, container and portlet in that order. The section title is not
            // recorded; only the tab and container titles are.
            foreach (var tab in tabs)
            foreach (var section in tab.Data.Children)
            foreach (var container in section.Data.Children)
            foreach (var portlet in container.Data.Children)
                this.RegisterPortlet(tab.Data.Title, container.Data.Title, portlet.Data.Title,
                    portlet.Data.PortletType,
                    portlet.Data.InternalName);
        }

        public void RegisterPortlet(string tabTitle, string containerTitle, string portletTitle, string portletType,
            string portletInternalName)
        {
            var logResult = PortletMigrationLog.New(tabTitle, containerTitle, portletTitle, portletType);

            // Dictionary.Add throws ArgumentException when the same internal name is registered
            // twice, and throws for a null name.
            this.logs.Add(portletInternalName, logResult);
        }

        public void Log(string portletInternalName, string issue, bool isError)
        {
            // Names that were never registered are ignored silently, so an issue logged before
            // registration is lost.
            if (this.logs.ContainsKey(portletInternalName))
                this.logs[portletInternalName].Issues.Add(new Issue(issue, isError));
        }

        public void Log(List<string> internalNames, string issue, bool isError)
        {
            foreach (var portletInternalName in internalNames)
                this.Log(portletInternalName, issue, isError);
        }

        public bool IsAnyErrorInPortlet(string uniqueIdentifier)
        {
            // True only when the key exists and at least one of its issues has the flag set from
            // Log's isError argument. A registered portlet with no issues gives false.
            return this.logs.Any(p => p.Key == uniqueIdentifier && p.Value.Issues.Any(i => i.IsWarning));
        }

        public List<PortletMigrationLogResult> GetLogs()
        {
            var returnLogs = new List<PortletMigrationLogResult>();
            // A portlet with no issues adds no rows. A portlet with three issues adds three rows
            // that repeat its tab, container and name.
            foreach (var portletMigration in this.logs)
            foreach (var issue in portletMigration.Value.Issues)
                returnLogs.Add(new PortletMigrationLogResult
                {
                    PortletName = portletMigration.Value.PortletName,
                    PortletType = portletMigration.Value.PortletType,
                    ContainerName = portletMigration.Value.ContainerName,
                    TabName = portletMigration.Value.TabName,
                    Issue = issue.Message,
                    IsWarning = issue.IsWarning,
                    PortletInternalName = portletMigration.Key
                });

            return returnLogs;
        }

        public void LogGeneralWarnings()
        {
            var previousUsedPortletTypes = new List<string>
            {
                "Table",
                "Html",
                "Charts",
                "Filter",
                "RecordView",
                "Speedometer",
                "GenericDocumentViewer",
                "Scheduler",
                "Gantt"
            };
            // Keys are the type plus "General", for example "ChartsGeneral". Calling this twice,
            // or after registering a portlet under such a name, makes Add throw.
            foreach (var portletType in previousUsedPortletTypes)
                this.logs.Add(portletType + "General", new PortletMigrationLog
                {
                    TabName = "General",
                    PortletType = portletType,
                    ContainerName = "General information about migration process"
                });

            // Every note below passes false. The "Html" entry receives no issue, so it adds no
            // rows in GetLogs.
            this.Log("TableGeneral", "'Editable for new rows only' not yet implemented", false);
            this.Log("ChartsGeneral", "Base value not supported", false);
            this.Log("ChartsGeneral", "Label formatting not supported", false);
            this.Log("ChartsGeneral", "Height not supported", false);
            this.Log("GenericDocumentViewerGeneral", "Mime type column not supported", false);
            this.Log("GenericDocumentViewerGeneral", "Default mime type column not supported", false);
            this.Log("FilterGeneral", "Ungroupped filters not supported", false);
            this.Log("FilterGeneral", "Multiple groups not yet implemented. They will be merged into one single group",
                false);
            this.Log("RecordViewGeneral", "List of value not yet implemented", false);
            this.Log("RecordViewGeneral", "Groups not yet implemented", false);
            this.Log("RecordViewGeneral", "'Multiline text not yet implemented", false);
            this.Log("RecordViewGeneral", "'Read Only' mode not yet implemented", false);
            this.Log("RecordViewGeneral", "Update workflow not yet implemented", false);
            this.Log("SpeedometerGeneral", "Line foreground and background thickness not supported", false);
            this.Log("SpeedometerGeneral", "Legend not supported", false);
            this.Log("SchedulerGeneral", "Migration of Scheduler is not supported.", false);
            this.Log("GanttGeneral", "Migration of Gantt is not supported.", false);
        }
    }
}
