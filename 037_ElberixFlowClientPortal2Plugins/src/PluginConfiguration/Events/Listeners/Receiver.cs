namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners
{
    /// <summary>
    /// Target portlet of a receiver.
    /// </summary>
    public class Receiver : ParticipantBase
    {
        /// <summary>
        /// Portlet title from the Client Menu
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// The identifier is kept alongside Id and Title.
        /// </summary>
        public string UniqueIdentifier { get; set; }
    }
}
