/*
 * Container sent to POST or PUT /pc: the base layout fields plus its full list of editor
 * PortletViewModel items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using NServiceKit.ServiceHost;
using ElbeRix.Portal.Web.Models.Translations;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/pc", "POST PUT")]
    public class PortletContainerViewModel : PortletContainerBaseViewModel
    {
        [XmlArray("Portlets")]
        [XmlArrayItem("Portlet")]
        public IList<PortletViewModel> Portlets { get; set; }
    }
}
