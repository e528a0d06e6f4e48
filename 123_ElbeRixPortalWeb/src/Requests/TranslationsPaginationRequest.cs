/*
 * Paging request for POST /paginationTranslations, with fields inherited from PaginationViewModel.
 */
using NServiceKit.ServiceHost;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/paginationTranslations", "POST")]
    public class TranslationsPaginationRequest : PaginationViewModel
    {
    }
}
