/*
 * Add, update and delete switches with an id, an input table and a user-workflow flag; every
 * switch starts false.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class CrudConfiguration
    {
        public string Id { get; set; }
        public string InputTable { get; set; }
        public bool IsUserWorkflow { get; set; }
        public bool AddAction { get; set; }
        public bool UpdateAction { get; set; }
        public bool DeleteAction { get; set; }
    }
}
