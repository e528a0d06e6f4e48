/*
 * Empty DTO bound to GET /restoreSession, with no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/restoreSession", "GET")]
    public class RestoreSessionRequest
    {
    }
}
