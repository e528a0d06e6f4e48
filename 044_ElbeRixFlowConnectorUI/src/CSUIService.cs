using System;
using System.ServiceModel;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.Interop.Services;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Connector.UI
{
    /// <summary>
    /// The designer's side of the pipe that a connector service's task editor process calls back:
    /// its state goes to the editor, metadata requests to the connector service, name checks to the engine.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CSUIService : IUIHostService
    {
        private readonly ConnectorServiceTaskEditor editor;
        private readonly Func<string, Guid, string> metadataServiceFunc;
        private readonly Guid connectorServiceId;

        public CSUIService(ConnectorServiceTaskEditor editor, Func<string, Guid, string> metadataServiceFunc, Guid connectorServiceId)
        {
            this.editor = editor;
            this.metadataServiceFunc = metadataServiceFunc;
            this.connectorServiceId = connectorServiceId;
        }

        public PingResponse Ping(PingRequest request) => new PingResponse { IsAlive = true };

        public StateChangeResponse StateChanged(StateChangeRequest request)
        {
            // WCF calls arrive off the UI thread; the editor's events reach the designer's controls.
            editor.Control.Invoke(new MethodInvoker(() => editor.StateChanged(request)));
            return new StateChangeResponse();
        }

        public GetOperationMetadataResponse GetOperationMetadata(GetOperationMetadataRequest request)
            => new GetOperationMetadataResponse { Response = metadataServiceFunc(request.Request, connectorServiceId) };

        public CheckStringResponse IsValidVariableName(CheckStringRequest request)
            => new CheckStringResponse { IsValid = WorkflowVariable.IsValidVariableName(request.StringToCheck, request.AllowEmpty) };

        public CheckStringResponse IsReservedKeyword(CheckStringRequest request)
            => new CheckStringResponse { IsValid = FlowScriptExpression.IsReservedKeyword(request.StringToCheck) };
    }
}
