/*
 * One workflow parameter held as name, value and type strings, as listed by a custom button.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class WorkflowParameterConfiguration
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
    }
}
