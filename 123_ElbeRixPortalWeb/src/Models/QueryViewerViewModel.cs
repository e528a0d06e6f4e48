using System;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Model for web transportation
    /// </summary>
    public class QueryViewerViewModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [XmlAttribute("Id")]
        public Guid Id { get; set; }
    }
}
