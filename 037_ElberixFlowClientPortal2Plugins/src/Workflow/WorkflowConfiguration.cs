/*
 * Workflow widget settings: a custom button list, created empty so a new instance never has it
 * null, and a list layout flag that starts false.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Workflow;

public class WorkflowConfiguration : StandardDataSourceConfiguration
{
    public List<CustomButtonsConfiguration> CustomButtonsConfiguration { get; set; }
    public bool     IsListLayout { get; set; }
    public WorkflowConfiguration()
    {
        CustomButtonsConfiguration      = new List<CustomButtonsConfiguration>();
    }
}
