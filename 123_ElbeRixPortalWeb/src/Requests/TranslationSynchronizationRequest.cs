/*
 * Empty request DTO matched to PUT /synchronize/, carrying no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/synchronize/", "PUT")]
    public class TranslationSynchronizationRequest
    {
    }
}
