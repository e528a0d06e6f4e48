using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Receivers
{
    /// <summary>
    /// Sends the enabled events to one target portlet.
    /// </summary>
    public class ReceiverConfiguration : ConfigurationBase
    {
        /// <summary>
        /// Public portlet we want to send data to
        /// </summary>
        public Receiver To { get; set; }
    }
}
