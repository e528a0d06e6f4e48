/*
 * Editor section bound from POST /section: identity, ordering and the owning tab id, plus its
 * editor portlet containers as a PortletContainers array.
 */
using ElbeRix.Portal.Web.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/section", "POST")]
    [XmlSerializerFormat]
    public class SectionViewModel
    {
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Ordering value for the section; defaults to zero if the attribute is absent.
        /// </summary>
        [XmlAttribute("OrderId")]
        public int OrderId { get; set; }

        [XmlAttribute("TabId")]
        public int TabId { get; set; }

        [XmlArray("PortletContainers")]
        [XmlArrayItem("PortletContainer")]
        public IList<PortletContainerViewModel> PortletContainers { get; set; }

    }
}
