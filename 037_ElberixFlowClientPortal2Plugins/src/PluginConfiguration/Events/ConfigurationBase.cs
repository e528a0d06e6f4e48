/*
 * Base for listener and receiver entries, giving each an event list that starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events
{
    public abstract class ConfigurationBase
    {
        public List<Event> Events { get; set; }

        public ConfigurationBase()
        {
            Events = new List<Event>();
        }
    }
}
