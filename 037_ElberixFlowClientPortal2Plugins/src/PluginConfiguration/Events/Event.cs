/*
 * A named event with an on/off switch that starts off.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events
{
    public class Event
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
    }
}
