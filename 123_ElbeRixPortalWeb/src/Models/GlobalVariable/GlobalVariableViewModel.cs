using System.Xml.Serialization;
using ElbeRix.Portal.Web.Serialization;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Models.GlobalVariable
{
    /// <summary>
    /// Route /globalVariable takes PUT and POST on the same body.
    /// </summary>
    [Route("/globalVariable", "PUT POST")]
    [XmlSerializerFormat]
    public class GlobalVariableViewModel
    {
        /// <summary>
        /// Id of the global variable.
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Code of the global variable.
        /// </summary>
        [XmlAttribute("Code")]
        public string Code { get; set; }
    }
}
