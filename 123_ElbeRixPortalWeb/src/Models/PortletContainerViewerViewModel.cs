/*
 * Viewer twin of PortletContainerViewModel: same base fields, but its portlets use the reduced
 * viewer model.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    public class PortletContainerViewerViewModel : PortletContainerBaseViewModel
    {
        [XmlArray("Portlets")]
        [XmlArrayItem("Portlet")]
        public IList<PortletViewerViewModel> Portlets { get; set; }
    }
}
