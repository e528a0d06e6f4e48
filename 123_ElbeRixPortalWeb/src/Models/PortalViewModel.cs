using ElbeRix.Portal.Web.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using NServiceKit.ServiceHost;
using ElbeRix.Portal.Web.Models.Translations;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Model for add or update
    /// </summary>
    [Route("/portalUpdate", "POST PUT")]
    [XmlSerializerFormat]
    public class PortalViewModel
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
        [XmlArrayItem("Property")]
        public IList<PortalPropertyViewModel> Properties { get; set; }

        /// <summary>
        /// The tabs
        /// </summary>
        [XmlArray("Tabs")]
        [XmlArrayItem("Tab")]
        public IList<TabViewModel> Tabs { get; set; } 
    }
}
