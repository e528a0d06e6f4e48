namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners
{
    /// <summary>
    /// Gets the enabled events from one source portlet.
    /// </summary>
    public class ListenerConfiguration : ConfigurationBase
    {
        /// <summary>
        /// Public portlet we want to listen too
        /// </summary>
        public ListenerFrom From { get; set; }
    }
}
