/*
 * Paging request for POST /paginationGlobalVariables, with every field inherited from
 * PaginationViewModel.
 */
using NServiceKit.ServiceHost;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/paginationGlobalVariables", "POST")]
    public class GlobalVariablePaginationRequest : PaginationViewModel
    {
    }
}
