using System;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Model for logic transportation
    /// </summary>
    public class QueryViewModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [XmlAttribute("Id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [XmlAttribute("Value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the name of the connector.
        /// </summary>
        /// <value>The name of the connector.</value>
        [XmlAttribute("ConnectorName")]
        public string ConnectorName { get; set; }
    }
}
