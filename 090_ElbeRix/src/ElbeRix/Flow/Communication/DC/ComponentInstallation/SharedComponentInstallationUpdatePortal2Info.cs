/*
 * Holds the endpoint string reported for a second portal component.
 */
namespace ElbeRix.Flow.Communication.DC.ComponentInstallation
{
    public class SharedComponentInstallationUpdatePortal2Info
    {
        public string Portal2Endpoint { get; set; }
    }
}
