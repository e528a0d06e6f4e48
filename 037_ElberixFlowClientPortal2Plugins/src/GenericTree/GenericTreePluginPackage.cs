namespace Elberix.Flow.Client.Portal2.Plugins.GenericTree
{
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
    using System.Collections.Generic;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

    /// <summary>
    /// Represents configuration for the Generic Tree portlet
    /// </summary>
    /// <seealso cref="Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.PluginConfigurationBase" />
    public class GenericTreeConfiguration : StandardDataSourceConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericTreeConfiguration"/> class.
        /// </summary>
        public GenericTreeConfiguration()
        {
            // ColumnsConfiguration is inherited. Starting both as empty instances keeps them
            // non-null in the empty configuration object and when JSON omits them.
            this.ColumnsConfiguration = new List<ColumnConfiguration>();
            this.TreeNodesConfiguration = new TreeNodesConfiguration();
        }

        /// <summary>
        /// Gets or sets the tree nodes configuration.
        /// </summary>
        /// <value>
        /// The tree nodes configuration.
        /// </value>
        public TreeNodesConfiguration TreeNodesConfiguration { get; set; }
    }

    /// <summary>
    /// Uses base behaviour only: the data-source workflow and connector are remapped through
    /// StandardDataSourceConfiguration, and no texts are translated.
    /// </summary>
    public class GenericTreePluginPackage : PluginPackageBase<GenericTreeConfiguration>
    {
        public GenericTreePluginPackage() : base("GenericTree")
        {
        }
    }

    /// <summary>
    /// Represents tree nodes configuration.
    /// </summary>
    public class TreeNodesConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNodesConfiguration"/> class.
        /// </summary>
        public TreeNodesConfiguration()
        {
            // ShowRoot defaults to true. Deserialization runs this constructor first, so JSON
            // without "showRoot" keeps it true.
            this.ShowRoot = true;
        }

        /// <summary>
        /// Gets or sets the name of the node column.
        /// </summary>
        /// <value>
        /// The name of the node column.
        /// </value>
        public string NodeColumnName { get; set; }

        /// <summary>
        /// Gets or sets the name of the parent column.
        /// </summary>
        /// <value>
        /// The name of the parent column.
        /// </value>
        public string ParentColumnName { get; set; }

        /// <summary>
        /// Gets or sets the name of the name column.
        /// </summary>
        /// <value>
        /// The name of the name column.
        /// </value>
        public string NameColumnName { get; set; }

        /// <summary>
        /// Gets or sets the name of the has children column.
        /// </summary>
        /// <value>
        /// The name of the has children column.
        /// </value>
        public string HasChildrenColumnName { get; set; }

        /// <summary>
        /// Gets or sets the start node value.
        /// </summary>
        /// <value>
        /// The start node value.
        /// </value>
        public string StartValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show root].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show root]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowRoot { get; set; }
    }
}
