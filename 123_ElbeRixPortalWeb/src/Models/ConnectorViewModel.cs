/*
 * Carries one connector name, written as an XML Name attribute.
 */
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    public class ConnectorViewModel
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }

}
