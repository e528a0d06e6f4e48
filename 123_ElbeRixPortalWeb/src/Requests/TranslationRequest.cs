/*
 * Request for GET /translation with an optional wildcard Language path segment.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/translation/{Language*}", "GET")]
    public class TranslationRequest
    {
        public string Language { get; set; }
    }
}
