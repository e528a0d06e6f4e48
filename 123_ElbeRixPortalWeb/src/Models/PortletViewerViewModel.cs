/*
 * Viewer form of a portlet: the base identity fields plus what rendering needs, without OrderId or
 * the copy flag, and with queries reduced to their ids. Scalar values are XML attributes, and
 * collections are named arrays.
 */
using ElbeRix.Portal.Web.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    [XmlSerializerFormat]
    public class PortletViewerViewModel : PortletBaseViewModel
    {
        [XmlAttribute("PortletContainerId")]
        public int PortletContainerId { get; set; }

        /// <summary>
        /// Written as a plain string attribute.
        /// </summary>
        [XmlAttribute("Content")]
        public string Content { get; set; }

        /// <summary>
        /// Written as a plain string like Content; both use the same attribute setting.
        /// </summary>
        [XmlAttribute("Configuration")]
        public string Configuration { get; set; }

        [XmlAttribute("PortletType")]
        public string PortletType { get; set; }

        /// <summary>
        /// Text rather than bool, matching IsSelected on the editor model.
        /// </summary>
        [XmlAttribute("IsSelected")]
        public string IsSelected { get; set; }

        [XmlAttribute("DataSourceType")]
        public string DataSourceType { get; set; }

        [XmlAttribute("TabId")]
        public int TabId { get; set; }

        [XmlArray("Commands")]
        [XmlArrayItem("Command")]
        public IList<PortletCommandViewModel> Commands { get; set; }

        [XmlArray("Senders")]
        [XmlArrayItem("Sender")]
        public IList<PortletSenderViewModel> Senders { get; set; }

        [XmlArray("Properties")]
        [XmlArrayItem("Property")]
        public IList<PortletPropertyViewModel> Properties { get; set; }

        /// <summary>
        /// QueryViewerViewModel carries only the Guid Id, so query text and connector names stay
        /// out of viewer output.
        /// </summary>
        [XmlArray("Queries")]
        [XmlArrayItem("Query")]
        public IList<QueryViewerViewModel> Queries { get; set; }

        /// <summary>
        /// Uses the same WorkflowViewModel type as the editor model.
        /// </summary>
        [XmlArray("Workflows")]
        [XmlArrayItem("Workflow")]
        public IList<WorkflowViewModel> Workflows { get; set; }
    }
}
