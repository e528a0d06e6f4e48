/*
 * Visual planning data source settings: a query, a workflow and column settings for each of the
 * resources and the assignments, plus content sanitising.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public interface IVisualPlanningDataSourceConfiguration
    {
        void MakeSafeContent();

        // Resources
        QueryConfiguration ResourcesQuery { get; set; }

        /// <summary>
        /// Each side has its own query and workflow, so resources and assignments are set up
        /// separately.
        /// </summary>
        WorkflowConfiguration ResourcesWorkflow { get; set; }

        // Assignments
        QueryConfiguration AssignmentsQuery { get; set; }

        WorkflowConfiguration AssignmentsWorkflow { get; set; }

        // Columns configuration
        IEnumerable<ColumnConfiguration> ResourcesColumnsConfiguration { get; set; }

        /// <summary>
        /// The column settings are exposed as IEnumerable, so callers cannot assume they are a
        /// list.
        /// </summary>
        IEnumerable<ColumnConfiguration> AssignmentsColumnsConfiguration { get; set; }
    }
}
