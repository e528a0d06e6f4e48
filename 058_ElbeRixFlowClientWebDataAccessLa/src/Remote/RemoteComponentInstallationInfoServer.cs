/*
 * Sends a component's installation details to the Flow server through the remote channel. Each of
 * the three methods posts its info object, with the inherited PostSerialized, to its own API
 * method along with an empty string dictionary. Each returns the server's bool answer wrapped in a
 * FlowServerResponse. The methods differ only in the info type and API method, for the portal,
 * portal 2 and web client.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// Reports a component's endpoint to the Flow server, which hands it on to Flow Home.
    /// </summary>
    public class RemoteComponentInstallationInfoServer : RemoteBase, IComponentInstallationInfoServer
    {
        /// <summary>
        /// Channel, serializer and diagnostic configuration all go straight to RemoteBase.
        /// </summary>
        public RemoteComponentInstallationInfoServer(IRemoteChannel remoteChannel, ISerializer serializer, IDiagnosticConfiguration diagnosticConfiguration)
            : base(remoteChannel, serializer, diagnosticConfiguration)
        {
        }

        public Task<FlowServerResponse<bool>> UpdatePortalInstallationInfo(SharedComponentInstallationUpdatePortalInfo updatePortalInfo)
        {
            return PostSerialized<bool>(ApiMethods.COMPONENT_INSTALLATION_UPDATE_PORTAL_INFO, new Dictionary<string, string>(), updatePortalInfo);
        }

        public Task<FlowServerResponse<bool>> UpdatePortal2InstallationInfo(SharedComponentInstallationUpdatePortal2Info updatePortalInfo)
        {
            return PostSerialized<bool>(ApiMethods.COMPONENT_INSTALLATION_UPDATE_PORTAL2_INFO, new Dictionary<string, string>(), updatePortalInfo);
        }

        public Task<FlowServerResponse<bool>> UpdateWebClientInstallationInfo(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo)
        {
            return PostSerialized<bool>(ApiMethods.COMPONENT_INSTALLATION_UPDATE_WEB_CLIENT_INFO, new Dictionary<string, string>(), updateWebClientInfo);
        }
    }
}
