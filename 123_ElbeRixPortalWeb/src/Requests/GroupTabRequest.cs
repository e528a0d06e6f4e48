/*
 * Request for /groupTab/ on any verb, carrying a single Path value.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/groupTab/")]
    public class GroupTabRequest
    {
        public string Path { get; set; }
    }
}
