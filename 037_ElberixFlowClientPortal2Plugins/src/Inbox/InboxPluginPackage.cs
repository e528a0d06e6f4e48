namespace Elberix.Flow.Client.Portal2.Plugins.Inbox
{
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

    public class InboxConfiguration : PluginConfigurationBase
    {
        /// <summary>
        /// Gets or sets the picked inbox identifier.
        /// </summary>
        /// <value>
        /// The picked inbox identifier.
        /// </value>
        public string PickedInboxId { get; set; }
    }

    /// <summary>
    /// Relies entirely on base behaviour. With no data source, workflow or text properties, import
    /// remapping and translation find nothing.
    /// </summary>
    public class InboxPluginPackage : PluginPackageBase<InboxConfiguration>
    {
        public InboxPluginPackage() : base("Inbox")
        {
        }
    }
}
