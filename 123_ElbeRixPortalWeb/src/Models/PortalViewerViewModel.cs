using ElbeRix.Portal.Web.Models.Translations;
using ElbeRix.Portal.Web.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Model for viewer, contains all neccessary fields for web layer
    /// </summary>
    [XmlSerializerFormat]
    public class PortalViewerViewModel
    {
        /// <summary>
        /// The id
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Code
        /// </summary>
        [XmlAttribute("Code")]
        public Guid Code { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        [XmlAttribute("Title")]
        public string Title { get; set; }

        /// <summary>
        /// The properties
        /// </summary>
        [XmlArray("Properties")]
        [XmlArrayItem("PortalProperty")]
        public IList<PortalPropertyViewModel> Properties { get; set; }

        /// <summary>
        /// The tabs
        /// </summary>
        [XmlArray("Tabs")]
        [XmlArrayItem("Tab")]
        public IList<TabViewerViewModel> Tabs { get; set; }
    }
}
