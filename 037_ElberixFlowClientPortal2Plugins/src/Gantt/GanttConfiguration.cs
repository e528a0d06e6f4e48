using System;

namespace Elberix.Flow.Client.Portal2.Plugins.Gantt
{
    using System.Collections.Generic;
    using Elberix.Flow.Client.Portal2.Dto.ImportExport;
    using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
    using Elberix.Flow.Client.Portal2.Dto;
    using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;
    using Dto.Plugins.Gantt;
    using Common;
    using System.Linq;

    /// <summary>
    /// Pairs the drop and double-click workflows. If held inside a configuration, these Workflow
    /// members sit one level down, so the base typed-workflow scan, which reads only top-level
    /// properties, does not see them.
    /// </summary>
    public class FlowConfiguration
    {
        /// <summary>
        /// Drops the task workflow.
        /// </summary>
        /// <value>
        /// The drop task workflow.
        /// </value>
        public Workflow DropTask { get; set; }

        /// <summary>
        /// Gets or sets the double click task workflow. For starting a task.
        /// </summary>
        /// <remarks>
        /// Comparable to the existing DropTask workflow. Starting a task (doubleclick on gantt bar) and moving a task (drag and drop) should no longer reference the same workflow.
        /// </remarks>
        /// <value>
        /// The double click task workflow.
        /// </value>
        public Workflow DoubleClickTask { get; set; }

        public FlowConfiguration()
        {
            // Both start as instances, so their Id can be set directly and they serialize as
            // objects rather than null.
            this.DropTask = new Workflow();
            this.DoubleClickTask = new Workflow();
        }
    }

    /// <summary>
    /// ResourcesWorkflow, AssignmentsWorkflow and DependenciesWorkflow are declared as
    /// WorkflowConfiguration, so the base typed-workflow scan reports and remaps them. The
    /// connectors of their queries are reported and remapped by GanttPluginPackage, since the base
    /// GetAssociatedConnectors reads only Query.
    /// </summary>
    public class GanttConfiguration : VisualPlanningConfiguration, IVisualPlanningDataSourceConfiguration
    {
        /// <summary>
        /// Every nested object is created here. The base typed-workflow scan and MakeSafeContent
        /// both rely on this, since neither checks for null.
        /// </summary>
        public GanttConfiguration()
        {
            this.TasksDataSource = new GanttTasksDataSource();
            this.ResourcesDataSource = new ResourcesDataSource();
            this.AssignmentsDataSource = new AssignmentsDataSource();
            this.DependenciesDataSource = new DependenciesDataSource();

            // The three secondary sources default to the database type.
            ResourcesDataSourceType = DatasourceTypeDto.Database;
            AssignmentsDataSourceType = DatasourceTypeDto.Database;
            DependenciesDataSourceType = DatasourceTypeDto.Database;

            // Set non-null so MakeSafeContent can clear their fields without null checks.
            ResourcesQuery = new QueryConfiguration();
            ResourcesWorkflow = new WorkflowConfiguration();

            DependenciesQuery = new QueryConfiguration();
            DependenciesWorkflow = new WorkflowConfiguration();

            AssignmentsQuery = new QueryConfiguration();
            AssignmentsWorkflow = new WorkflowConfiguration();

            ResourcesColumnsConfiguration = new List<ColumnConfiguration>();
            AssignmentsColumnsConfiguration = new List<ColumnConfiguration>();
            DependenciesColumnsConfiguration = new List<ColumnConfiguration>();

            TooltipConfiguration = new TooltipConfiguration();
            // DoubleClickTask and DropTask are declared outside this class. They are set here so a
            // new Gantt configuration always has both.
            DoubleClickTask = new Workflow();
            DropTask = new Workflow();

            ColumnsConfiguration = new List<ColumnConfiguration>();

            TaskColorRules = new List<ColorRule>();
            CustomButtonsConfiguration = new List<CustomButtonsConfiguration>();

            IconRules = new List<IconRule>();
            // Virtualization is on by default. WeekFirstDay 0 means Sunday, per the property's own
            // note.
            EnableVirtualization = true;
            WeekFirstDay = 0;
        }

        /// <summary>
        /// Removes the sensitive content from the plugin configuration.
        /// </summary>
        public override void MakeSafeContent()
        {
            // Clears the connector name and query text on all four queries; a query property added
            // to this class must be cleared here too. Each query must be non-null. That holds
            // after the constructor, but not if JSON sets one to null.
            this.Query.ConnectorName = null;
            this.Query.QueryText = null;

            this.ResourcesQuery.ConnectorName = null;
            this.ResourcesQuery.QueryText = null;

            this.AssignmentsQuery.ConnectorName = null;
            this.AssignmentsQuery.QueryText = null;

            this.DependenciesQuery.ConnectorName = null;
            this.DependenciesQuery.QueryText = null;
        }


        /// <summary>
        /// Gets or sets the type of the tasks data source.
        /// </summary>
        /// <value>
        /// The type of the tasks data source.
        /// </value>
        [Obsolete("Please use DataSourceType instead, we keep this property only for the migration purposes")]
        public string TasksDataSourceType { get; set;}

        /// <summary>
        /// Stored as strings; the constructor sets each of the three to DatasourceTypeDto.Database.
        /// </summary>
        public string ResourcesDataSourceType { get; set; }

        public string AssignmentsDataSourceType { get; set; }

        public string DependenciesDataSourceType { get; set; }

        #region Query Configuration

        /// <summary>
        /// Gets or sets the dependencies query.
        /// </summary>
        /// <value>
        /// The dependencies query.
        /// </value>
        public QueryConfiguration DependenciesQuery { get; set; }

        /// <summary>
        /// Gets or sets the dependencies workflow.
        /// </summary>
        /// <value>
        /// The dependencies workflow.
        /// </value>
        public WorkflowConfiguration DependenciesWorkflow { get; set; }

        /// <summary>
        /// Gets or sets the resources query.
        /// </summary>
        /// <value>
        /// The resources query.
        /// </value>
        public QueryConfiguration ResourcesQuery { get; set; }

        /// <summary>
        /// Gets or sets the resources workflow.
        /// </summary>
        /// <value>
        /// The resources workflow.
        /// </value>
        public WorkflowConfiguration ResourcesWorkflow { get; set; }

        /// <summary>
        /// Gets or sets the assignments query.
        /// </summary>
        /// <value>
        /// The assignments query.
        /// </value>
        public QueryConfiguration AssignmentsQuery { get; set; }

        /// <summary>
        /// Gets or sets the assignments workflow.
        /// </summary>
        /// <value>
        /// The assignments workflow.
        /// </value>
        public WorkflowConfiguration AssignmentsWorkflow { get; set; }
        #endregion

        #region Columns Configuration

        /// <summary>
        /// Gets or sets the resources columns configuration.
        /// </summary>
        /// <value>
        /// The resources columns configuration.
        /// </value>
        public IEnumerable<ColumnConfiguration> ResourcesColumnsConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the assignments columns configuration.
        /// </summary>
        /// <value>
        /// The assignments columns configuration.
        /// </value>
        public IEnumerable<ColumnConfiguration> AssignmentsColumnsConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the dependencies columns configuration.
        /// </summary>
        /// <value>
        /// The dependencies columns configuration.
        /// </value>
        public IEnumerable<ColumnConfiguration> DependenciesColumnsConfiguration { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the gantt tasks data source.
        /// </summary>
        /// <value>
        /// The gantt tasks data source.
        /// </value>
        public GanttTasksDataSource TasksDataSource { get; set; }

        /// <summary>
        /// Gets or sets the resources data source.
        /// </summary>
        /// <value>
        /// The resources data source.
        /// </value>
        public ResourcesDataSource ResourcesDataSource { get; set; }

        /// <summary>
        /// Gets or sets the assignments data source.
        /// </summary>
        /// <value>
        /// The assignments data source.
        /// </value>
        public AssignmentsDataSource AssignmentsDataSource { get; set; }

        /// <summary>
        /// Gets or sets the dependencies data source.
        /// </summary>
        /// <value>
        /// The dependencies data source.
        /// </value>
        public DependenciesDataSource DependenciesDataSource { get; set; }

        /// <summary>
        /// The constructor creates it as an empty list, so it serializes as [] rather than null.
        /// </summary>
        public List<CustomButtonsConfiguration> CustomButtonsConfiguration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [collapse all parent tasks].
        /// </summary>
        /// <value>
        /// <c>true</c> if [collapse all parent tasks]; otherwise, <c>false</c>.
        /// </value>
        public bool CollapseAllParentTasks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable virtualization].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable virtualization]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableVirtualization { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [display week number].
        /// </summary>
        /// <value>
        /// <c>true</c> if [display week number]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayWeekNumber { get; set; }

        /// <summary>
        /// Gets or sets the start date, default value would be current date.
        /// </summary>
        /// <value>
        /// The default start date.
        /// </value>
        public int DefaultStartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date, default value would be current date.
        /// </summary>
        /// <value>
        /// The default end date.
        /// </value>
        public int DefaultEndDate { get; set; }

        /// <summary>
        /// Force specific first day of the timespan view
        /// NB: Default value is 0 (SUNDAY)
        /// </summary>
        public int WeekFirstDay { get; set; }
    }
}
