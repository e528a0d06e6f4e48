using System;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Model for workflow transportation
    /// </summary>
    public class WorkflowViewModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the workflow id.
        /// </summary>
        /// <value>The workflow id.</value>
        [XmlAttribute("WorkflowId")]
        public Guid WorkflowId { get; set; }

        /// <summary>
        /// Gets or sets the output variable.
        /// </summary>
        /// <value>The output variable.</value>
        [XmlAttribute("OutputVariable")]
        public string OutputVariable { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }
}
