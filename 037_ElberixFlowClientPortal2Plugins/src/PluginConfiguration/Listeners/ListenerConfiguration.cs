/*
 * Holds one listener's settings: which listener, by its Id, and a list of named events that can
 * each be enabled or disabled.
 */
using System.Collections.Generic;
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Listeners
{
    public class ListenerConfiguration
    {
        /// <summary>
        /// Consists of Id of listener.
        /// </summary>
        public ListenerFrom From
        { get; set; }
        public List<Event> Events
        { get; set; }

        public ListenerConfiguration()
        {
            // Events starts as an empty list, not null.
            Events = new List<Event>();
        }
    }
}
