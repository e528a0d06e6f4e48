using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Class to hold portal properties for UI
    /// </summary>
    public class PortalPropertyViewModel
    {
        /// <summary>
        /// The id
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// The key
        /// </summary>
        [XmlAttribute("Key")]
        public string PropertyKey { get; set; }

        /// <summary>
        /// The value
        /// </summary>
        [XmlAttribute("Value")]
        public string PropertyValue { get; set; }
    }
}
