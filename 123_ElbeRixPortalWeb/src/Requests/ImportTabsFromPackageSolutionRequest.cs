/*
 * Request for POST /importTabsFromPackageSolution that reuses TabImportViewModel's fields and is
 * handled by TabImportExportStackService.
 */
using NServiceKit.ServiceHost;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/importTabsFromPackageSolution", "POST")]
    public class ImportTabsFromPackageSolutionRequest : TabImportViewModel
    {
    }
}
