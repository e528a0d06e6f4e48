/*
 * Editor model for one portlet, bound from POST or PUT to /portlet. It extends the base Id, Code,
 * Title and InternalName with placement, configuration and linked commands, senders, properties,
 * queries and workflows. Scalar values are XML attributes, and collections are named wrapper
 * arrays.
 */
using ElbeRix.Portal.Web.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/portlet", "POST PUT")]
    [XmlSerializerFormat]
    public class PortletViewModel : PortletBaseViewModel
    {
        /// <summary>
        /// Ordering value that only the editor model carries; the viewer model has none.
        /// </summary>
        [XmlAttribute("OrderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Serialized as a plain string attribute.
        /// </summary>
        [XmlAttribute("Content")]
        public string Content { get; set; }

        [XmlAttribute("Configuration")]
        public string Configuration { get; set; }
        
        [XmlAttribute("PortletType")]
        public string PortletType { get; set; }
        
        /// <summary>
        /// Held as a string, not a bool, so any text value passes through unchanged.
        /// </summary>
        [XmlAttribute("IsSelected")]
        public string IsSelected { get; set; }
        
        [XmlAttribute("DataSourceType")]
        public string DataSourceType { get; set; }
        
        [XmlAttribute("TabId")]
        public int TabId { get; set; }
        
        /// <summary>
        /// Parent container id, which the viewer model also carries.
        /// </summary>
        [XmlAttribute("PortletContainerId")]
        public int PortletContainerId { get; set; }
        
        /// <summary>
        /// Flags a copied portlet; the viewer model has no such field.
        /// </summary>
        [XmlAttribute("IsACopy")]
        public bool IsACopy { get; set; }
        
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
        /// Full query models with Value and ConnectorName; the viewer model sends only query ids.
        /// </summary>
        [XmlArray("Queries")]
        [XmlArrayItem("Query")]
        public IList<QueryViewModel> Queries { get; set; }

        [XmlArray("Workflows")]
        [XmlArrayItem("Workflow")]
        public IList<WorkflowViewModel> Workflows { get; set; }
    }
}
