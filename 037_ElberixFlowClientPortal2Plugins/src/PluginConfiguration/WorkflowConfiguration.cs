/*
 * The workflow behind a data source: string Id, output variable, and cache and global-variable
 * switches that start off.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class WorkflowConfiguration
    {
        public string Id { get; set; }
        public string OutputVariable { get; set; }
        public bool UseIndividualCache { get; set; }
        public bool UseGlobalVariables { get; set; }
    }
}
