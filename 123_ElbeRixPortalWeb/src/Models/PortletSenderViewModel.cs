using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Class for Portlet Signals
    /// </summary>
    public class PortletSenderViewModel
    {
        /// <summary>
        /// The id of the portlet Sender.
        /// </summary>
        /// <value>The id of the portlet Sender.</value>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the Sender ID.
        /// </summary>
        /// <value>The Sender ID.</value>
        [XmlAttribute("SenderId")]
        public int SenderId { get; set; }
    }
}
