/*
 * Empty GET /listOfTabs request; the route alone selects the operation.
 */
using ElbeRix.Portal.Web.Serialization;
using NServiceKit.ServiceHost;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/listOfTabs", "GET")]
    [XmlSerializerFormat]
    public class TabListRequest
    {
    }
}
