using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.DTO.Portlets.VisualPlanning
{
    /// <summary>
    /// A planning resource with a title and a group. Subclasses fill it from a data row with
    /// Create, using the given plugin configuration.
    /// </summary>
    public abstract class ResourceDto
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public string Group { get; set; }

        /// <summary>
        /// Initializes this instance with provided values
        /// </summary>
        /// <param name="configurationBase">The configuration base.</param>
        /// <param name="row">The row.</param>
        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }
}
