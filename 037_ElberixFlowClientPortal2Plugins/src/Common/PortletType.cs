/*
 * String codes naming each portlet type. The chart packages pass the same text for their types to
 * their base constructors.
 */
#nullable enable

namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public static class PortletType
    {
        /// <summary>
        /// Same text that ColumnChartPluginPackage passes to its base constructor.
        /// </summary>
        public const string COLUMN_CHART                               = "ColumnChart";

        /// <summary>
        /// Same text that BarChartPluginPackage passes to its base constructor.
        /// </summary>
        public const string BAR_CHART                                  = "BarChart";

        public const string FILTER                                     = "Filter";

        public const string GANTT                                      = "Gantt";

        public const string GENERIC_DOCUMENT_VIEWER                    = "GenericDocumentViewer";

        public const string GENERIC_TREE                               = "GenericTree";

        public const string HTML_TABLE                                 = "HtmlTable";

        public const string HTML_PORTLET                               = "HtmlPortlet";

        public const string KANBAN                                     = "Kanban";

        public const string KPI                                        = "Kpi";

        public const string LINE_CHART                                 = "LineChart";

        public const string MAP                                        = "Map";

        public const string PIE_CHART                                  = "PieChart";

        public const string RECORD_VIEW                                = "RecordView";

        public const string SCHEDULER                                  = "Scheduler";

        public const string SPEEDOMETER                                = "Speedometer";

        public const string TABLE                                      = "Table";

        public const string TEXT                                       = "Text";

        public const string INBOX                                      = "Inbox";

        public const string WORKFLOW                                   = "Workflow";
    }
}
