namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Listeners
{
    /// <summary>
    /// Identifies a listener by number. Id defaults to 0 when not set.
    /// </summary>
    public class ListenerFrom
    {
        /// <summary>
        /// Id of listener.
        /// </summary>
        public int Id
        { get; set; }
    }
}
