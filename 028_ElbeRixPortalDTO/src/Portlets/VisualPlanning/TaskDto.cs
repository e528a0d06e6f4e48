using ElbeRix.Portal.Interfaces.Configuration;
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO.Portlets.VisualPlanning
{
    /// <summary>
    /// Task DTO
    /// </summary>
    public abstract class TaskDto
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the order identifier.
        /// </summary>
        /// <value>
        /// The order identifier.
        /// </value>
        public int OrderId { get; set; }

        /// <summary>
        /// Gets or sets the parent identifier.
        /// </summary>
        /// <value>
        /// The parent identifier.
        /// </value>
        public string ParentId { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        /// <value>
        /// The start.
        /// </value>
        public DateTime? Start { get; set; }

        /// <summary>
        /// Gets or sets the end.
        /// </summary>
        /// <value>
        /// The end.
        /// </value>
        public DateTime? End { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the percent complete.
        /// </summary>
        /// <value>
        /// The percent complete.
        /// </value>
        public decimal PercentComplete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is summary].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is summary]; otherwise, <c>false</c>.
        /// </value>
        public bool? Summary { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TaskDto"/> is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expanded; otherwise, <c>false</c>.
        /// </value>
        public bool Expanded { get; set; }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public RowDto Data { get; set; }

        /// <summary>
        /// Gets or sets the resource ids.
        /// </summary>
        /// <value>
        /// The resource ids.
        /// </value>
        public List<string> ResourceIds { get; set; }

        /// <summary>
        /// Initializes this instance with provided values
        /// </summary>
        /// <param name="configurationBase">The configuration base.</param>
        /// <param name="row">The row.</param>
        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }
}
