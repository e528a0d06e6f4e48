/*
 * One credential entry in an AuthenticationRequest's Credentials list, each part written as an XML
 * attribute.
 */
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    public class CredentialViewModel
    {
        [XmlAttribute("Domain")]
        public string Domain { get; set; }

        [XmlAttribute("UserName")]
        public string UserName { get; set; }

        [XmlAttribute("Password")]
        public string Password { get; set; }
    }

}
