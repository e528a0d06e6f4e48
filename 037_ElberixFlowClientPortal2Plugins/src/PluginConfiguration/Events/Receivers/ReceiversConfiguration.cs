/*
 * Holds a plugin's receiver entries; the list is created empty so callers can add without a null
 * check.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Receivers
{
    public class ReceiversConfiguration
    {
        public List<ReceiverConfiguration> Receivers { get; set; }

        public ReceiversConfiguration()
        {
            Receivers = new List<ReceiverConfiguration>();
        }
    }
}
