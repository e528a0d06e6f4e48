using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Portlet commands
    /// </summary>
    public class PortletCommandViewModel
    {
        /// <summary>
        /// The id of the portlet command.
        /// </summary>
        /// <value>The id of the portlet command.</value>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the command ID.
        /// </summary>
        /// <value>The command ID.</value>
        [XmlAttribute("CommandId")]
        public int CommandId { get; set; }
    }
}
