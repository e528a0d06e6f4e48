/*
 * Empty request DTO; a GET to /tabs binds to it with no parameters.
 */
using ElbeRix.Portal.Web.Serialization;
using NServiceKit.ServiceHost;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/tabs", "GET")]
    [XmlSerializerFormat]
    public class TabsRequest
    {       
    }
}
