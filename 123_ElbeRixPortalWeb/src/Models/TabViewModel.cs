using ElbeRix.Portal.Web.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;
using NServiceKit.ServiceHost;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Tab model for web layer operations
    /// </summary>
    [Route("/tab", "POST PUT")]
    [XmlSerializerFormat]
    public class TabViewModel:TabBaseViewModel
    {
        /// <summary>
        /// Starts all three lists empty, so a new tab has no child tabs, sections or roles until
        /// they are added.
        /// </summary>
        public TabViewModel()
        {
            // Child tabs use the same type, so tabs nest to any depth.
            Tabs = new List<TabViewModel>();
            Sections = new List<SectionViewModel>();
            FlowRoles = new List<string>();
        }

        /// <summary>
        /// Declared here and not in TabBaseViewModel.
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Determines if this is first tab that should be loaded
        /// </summary>
        [XmlAttribute("IsLoaded")]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Id of the Portal
        /// </summary>
        [XmlAttribute("PortalId")]
        public int PortalId { get; set; }

        /// <summary>
        /// Order of Tab
        /// </summary>
        [XmlAttribute("OrderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Tab refresh time
        /// </summary>
        [XmlAttribute("TimeWithoutRefresh")]
        public int TimeWithoutRefresh { get; set; }

        /// <summary>
        /// Portal roles with rights to open this tab
        /// </summary>
        [XmlArray("FlowRoles")]
        [XmlArrayItem("FlowRole")]
        public IList<string> FlowRoles { get; set; }

        /// <summary>
        /// Child tabs
        /// </summary>
        [XmlArray("Tabs")]
        [XmlArrayItem("Tab")]
        public IList<TabViewModel> Tabs { get; set; }

        /// <summary>
        /// Portal sections
        /// </summary>
        [XmlArray("Sections")]
        [XmlArrayItem("Section")] 
        public IList<SectionViewModel> Sections { get; set; }
    }
}
