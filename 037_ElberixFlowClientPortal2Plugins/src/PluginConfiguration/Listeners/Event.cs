namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Listeners
{
    /// <summary>
    /// One named event switch for a listener. Enabled defaults to false until set.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Name of event.
        /// </summary>
        public string Name
        { get; set; }

        /// <summary>
        /// Is event enabled.
        /// </summary>
        public bool Enabled
        { get; set; }
    }
}
