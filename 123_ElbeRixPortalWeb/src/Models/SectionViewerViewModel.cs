/*
 * Viewer counterpart of SectionViewModel with the same Id, OrderId and TabId attributes, but it
 * holds viewer portlet containers and has no route.
 */
using ElbeRix.Portal.Web.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    [XmlSerializerFormat]
    public class SectionViewerViewModel
    {
        [XmlAttribute("Id")]
        public int Id { get; set; }

        [XmlAttribute("OrderId")]
        public int OrderId { get; set; }

        [XmlAttribute("TabId")]
        public int TabId { get; set; }

        /// <summary>
        /// Each container holds PortletViewerViewModel items.
        /// </summary>
        [XmlArray("PortletContainers")]
        [XmlArrayItem("PortletContainer")]
        public IList<PortletContainerViewerViewModel> PortletContainers { get; set; }
    }
}
