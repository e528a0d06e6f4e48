/*
 * Empty request DTO matched to POST /migration, carrying no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/migration", "POST")]
    public class MigrationRequest
    {
    }
}
