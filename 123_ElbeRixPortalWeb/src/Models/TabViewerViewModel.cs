using ElbeRix.Portal.Web.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Tab model for viewer
    /// </summary>
    [XmlSerializerFormat]
    public class TabViewerViewModel
    {
        /// <summary>
        /// Starts Sections and FlowRoles empty so they are never null after construction, though a
        /// setter can still assign null.
        /// </summary>
        public TabViewerViewModel()
        {
            // Only these two lists are created here, and Sections must hold viewer sections.
            Sections = new List<SectionViewerViewModel>();
            // Role names are plain strings with no format check.
            FlowRoles = new List<string>();
        }

        /// <summary>
        /// Id of the Tab
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Code of the Tab
        /// </summary>
        [XmlAttribute("Code")]
        public Guid Code { get; set; }

        /// <summary>
        /// Determines if this is first tab that should be loaded
        /// </summary>
        [XmlAttribute("IsLoaded")]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Is tab active
        /// </summary>
        [XmlAttribute("Active")]
        public bool Active { get; set; }

        /// <summary>
        /// Id of the Portal
        /// </summary>
        [XmlAttribute("PortalId")]
        public int PortalId { get; set; }

        /// <summary>
        /// Title of the Tab
        /// </summary>
        [XmlAttribute("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Description of the Tab
        /// </summary>
        [XmlAttribute("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Internal name of Tab
        /// </summary>
        [XmlAttribute("InternalName")]
        public string InternalName { get; set; }

        /// <summary>
        /// Portal roles with rights to open this tab
        /// </summary>
        [XmlArray("FlowRoles")]
        [XmlArrayItem("FlowRole")]
        public IList<string> FlowRoles { get; set; }

        /// <summary>
        /// Tab refresh time
        /// </summary>
        [XmlAttribute("TimeWithoutRefresh")]
        public int TimeWithoutRefresh { get; set; }

        /// <summary>
        /// Portal sections
        /// </summary>
        [XmlArray("Sections")]
        [XmlArrayItem("Section")]
        public IList<SectionViewerViewModel> Sections { get; set; }
    }
}
