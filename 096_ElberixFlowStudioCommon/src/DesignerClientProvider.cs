/*
 * Creates Flow clients for a server address and, as their channel provider, the HTTP channels they
 * use. Device id, device name and timeout are fixed at construction. CreateClient passes this
 * object into the client context, so that client's channels come from CreateRemoteChannel with the
 * same timeout.
 */
using System;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Storage;

namespace Elberix.Flow.Studio.Common
{
    /// <summary>
    /// Makes the Flow clients the studio's login uses: this device, designer client type, HTTP
    /// channels with the given timeout.
    /// </summary>
    public class DesignerClientProvider : IRemoteChannelProvider
    {
        private readonly string deviceId;
        private readonly string deviceName;
        private readonly TimeSpan timeout;

        public DesignerClientProvider(string deviceId, string deviceName, TimeSpan timeout)
        {
            this.deviceId = deviceId;
            this.deviceName = deviceName;
            this.timeout = timeout;
        }

        public IRemoteChannel CreateRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false)
        {
            // Every channel gets the constructor's timeout, whatever the server address.
            return new WebHttpRemoteChannel(serverAddress, timeout, forcePostParametersAsHeaders);
        }

        public FlowClient CreateClient(string serverAddress)
        {
            // Each call builds new storage instances, so clients created here share no stored
            // state.
            var context = new FlowClientContext(this, new InMemoryStorage(), new InMemoryStorage(), new NullIconStorage(),
                null, null, null, "en", deviceId, deviceName, SharedClientType.Designer, SharedClientSize.Large, false, null,
                EncryptExternalCredential.NotEnforced);
            return new FlowClient(serverAddress, context);
        }
    }
}
