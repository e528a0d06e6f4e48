/*
 * Extends the standard data source configuration with a list of record views.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.RecordView;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class RecordViewConfigurationOld : StandardDataSourceConfiguration
    {
        public List<Plugins.RecordView.RecordView> RecordViews { get; set; }

        /// <summary>
        /// The list starts empty rather than null, so callers can add to it directly.
        /// </summary>
        public RecordViewConfigurationOld()
        {
            RecordViews = new List<Plugins.RecordView.RecordView>();
        }
    }
}
