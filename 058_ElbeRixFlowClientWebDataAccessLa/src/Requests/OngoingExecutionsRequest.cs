/*
 * GET route whose single path segment binds to the WithArchive flag, which selects whether
 * archived executions are included.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/inbox/{WithArchive}", "GET")]
    public class OngoingExecutionsRequest
    {
        public bool WithArchive { get; set; }
    }

}
