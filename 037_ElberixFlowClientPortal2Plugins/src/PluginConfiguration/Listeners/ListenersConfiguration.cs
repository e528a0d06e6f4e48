/*
 * Gathers all listener settings into one list and adds one flag, IgnoreExecutionCheck, for the
 * whole set.
 */
using System.Collections.Generic;
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Listeners
{
    public class ListenersConfiguration
    {
        public List<ListenerConfiguration> Listeners
        { get; set; }

        public bool IgnoreExecutionCheck
        { get; set; }

        public ListenersConfiguration()
        {
            // Listeners starts as an empty list, not null.
            Listeners = new List<ListenerConfiguration>();
        }
    }
}
