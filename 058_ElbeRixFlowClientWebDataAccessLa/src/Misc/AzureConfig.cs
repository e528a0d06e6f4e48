/*
 * Plain settings holder for an Azure client ID, a tenant, and a flag for including the domain.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Misc
{
    public class AzureConfig
    {
        public bool IncludeDomain { get; set; }
        public string AzureClientId { get; set; }
        public string AzureTenant{ get; set; }
    }
}
