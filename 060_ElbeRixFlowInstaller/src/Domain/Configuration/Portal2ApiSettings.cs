/*
 * Plain settings bag for the portal web API: SSO switch, data path and CORS URL.
 */
namespace ElbeRix.Flow.Installer.Domain.Configuration
{
    public class Portal2ApiSettings
    {
        public bool EnableSso { get; set; }
        public string PortalDataPath { get; set; }
        public string CorsUrl { get; set; }
    }
}
