using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Class for transporting portlet properties
    /// </summary>
    public class PortletPropertyViewModel
    {
        /// <summary>
        /// Id
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Key
        /// </summary>
        [XmlAttribute("Key")]
        public string PropertyKey { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        [XmlAttribute("Value")]
        public string PropertyValue { get; set; }
    }
}
