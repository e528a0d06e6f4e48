/*
 * Parameterless request for GET /commands, answered with every outbox command.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/commands", "GET")]
    public class CommandsRequest
    {
    }
}
