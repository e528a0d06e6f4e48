/*
 * Holds the endpoint string reported for the web client component.
 */
namespace ElbeRix.Flow.Communication.DC.ComponentInstallation
{
    public class SharedComponentInstallationUpdateWebClientInfo
    {
        public string WebClientEndpoint { get; set; }
    }
}
