/*
 * Empty request DTO matched to POST /importTranslations, carrying no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/importTranslations", "POST")]
    public class ImportTranslationsRequest
    {
    }
}
