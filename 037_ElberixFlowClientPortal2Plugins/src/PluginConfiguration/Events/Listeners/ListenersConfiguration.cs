/*
 * Holds a plugin's listener entries in a list created empty, so callers can add without a null
 * check, plus an IgnoreExecutionCheck flag that starts false.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners
{
    public class ListenersConfiguration
    {
        public List<ListenerConfiguration> Listeners { get; set; }
        public bool IgnoreExecutionCheck { get; set; }

        public ListenersConfiguration()
        {
            Listeners = new List<ListenerConfiguration>();
        }
    }
}
