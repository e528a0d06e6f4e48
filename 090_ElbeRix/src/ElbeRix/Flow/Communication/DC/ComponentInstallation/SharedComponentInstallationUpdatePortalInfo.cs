/*
 * Holds the endpoint string reported for the portal component.
 */
namespace ElbeRix.Flow.Communication.DC.ComponentInstallation
{
    public class SharedComponentInstallationUpdatePortalInfo
    {
        public string PortalEndpoint { get; set; }
    }
}
