using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO.Portlets.VisualPlanning
{
    /// <summary>
    /// A planning assignment that links a resource to a task with a number of units. Subclasses
    /// fill it from a data row with Create, using the plugin configuration to locate the columns.
    /// </summary>
    public abstract class AssignmentDto
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the resource identifier.
        /// </summary>
        /// <value>
        /// The resource identifier.
        /// </value>
        public string ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the units.
        /// </summary>
        /// <value>
        /// The units.
        /// </value>
        public decimal Units { get; set; }

        /// <summary>
        /// Gets or sets the task identifier.
        /// </summary>
        /// <value>
        /// The task identifier.
        /// </value>
        public string TaskId { get; set; }

        /// <summary>
        /// Initializes this instance with provided values
        /// </summary>
        /// <param name="configurationBase">The configuration base.</param>
        /// <param name="row">The row.</param>
        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }
}
