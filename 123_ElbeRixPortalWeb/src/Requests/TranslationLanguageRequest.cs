/*
 * Empty request DTO matched to GET /translationLanguage, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/translationLanguage", "GET")]
    public class TranslationLanguageRequest
    {
    }
}
