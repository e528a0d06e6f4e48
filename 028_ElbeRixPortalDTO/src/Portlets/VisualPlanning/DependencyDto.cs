using ElbeRix.Portal.Interfaces.Configuration;
using System;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO.Portlets.VisualPlanning
{
    /// <summary>
    /// Dependency DTO
    /// </summary>
    public abstract class DependencyDto
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the predecessor identifier.
        /// </summary>
        /// <value>
        /// The predecessor identifier.
        /// </value>
        public string PredecessorId { get; set; }
        /// <summary>
        /// Gets or sets the successor identifier.
        /// </summary>
        /// <value>
        /// The successor identifier.
        /// </value>
        public string SuccessorId { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public int Type { get; set; }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public RowDto Data { get; set; }

        /// <summary>
        /// Initializes this instance with provided values
        /// </summary>
        /// <param name="configurationBase">The configuration base.</param>
        /// <param name="row">The row.</param>
        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }
}
