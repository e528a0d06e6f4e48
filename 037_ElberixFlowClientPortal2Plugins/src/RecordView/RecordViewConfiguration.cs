/*
 * Record view settings on top of the standard data source configuration: an edit handler and an
 * ordered list of groups. Both are created empty, so a new instance never has them null.
 */
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.RecordView;

public class RecordViewConfiguration : StandardDataSourceConfiguration
{
    public EditHandlerConfiguration EditHandler { get; set; }

    public List<RecordViewGroup> Groups { get; set; }
    
    public RecordViewConfiguration()
    {
        EditHandler = new EditHandlerConfiguration();
        Groups      = new List<RecordViewGroup>();
    }
}
