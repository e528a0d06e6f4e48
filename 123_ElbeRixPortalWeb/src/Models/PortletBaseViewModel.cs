using System;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Base portlet model
    /// </summary>
    public class PortletBaseViewModel
    {
        /// <summary>
        /// Id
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
        /// InternalName
        /// </summary>
        [XmlAttribute("InternalName")]
        public string InternalName { get; set; }
    }
}
