/*
 * Acts as the single-instance WCF callback service that the external management UI calls. A relay
 * request is encoded to Base64 and passed to the supplied relay function along with the connector
 * service id, and the reply is decoded back into a RelayMessage. A completion request closes the
 * owning form. Generic operations get an empty response.
 */
using Elberix.Connector.UI.Interop.Services;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;

namespace ElbeRix.Flow.Connector.UI
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ConnectorManagementUIHost : IConnectorManagementUIHost
    {
        private readonly Func<string, Guid, Task<string>> relayFunc;
        private readonly Guid connectorServiceId;
        private readonly ConnectorMgmtForm connectorMgmtForm;

        public ConnectorManagementUIHost(Func<string, Guid, Task<string>> relayFunc, Guid cs, ConnectorMgmtForm connectorMgmtForm)
        {
            this.relayFunc = relayFunc;
            connectorServiceId = cs;
            this.connectorMgmtForm = connectorMgmtForm;
        }

        public async Task<RelayMessageResponse> SendRelayMessage(RelayMessage request)
        {
            var msg = request.ToBase64String();
            var messageResponse = await relayFunc(msg, connectorServiceId);
            return new RelayMessageResponse()
            {
                Message = RelayMessage.FromBase64String(messageResponse)
            };
        }

        public Task<ManagementCompletedResponse> ManagementDone(ManagementCompletedRequest request)
        {
            // WCF calls arrive off the UI thread, so Invoke runs Close on the form's own thread,
            // where WinForms requires it to run.
            connectorMgmtForm.Invoke(new MethodInvoker(connectorMgmtForm.Close));
            return Task.FromResult(new ManagementCompletedResponse());
        }

        public Task<GenericResponse> GenericOperation(GenericRequest request)
        {
            return Task.FromResult(new GenericResponse());
        }
    }
}
