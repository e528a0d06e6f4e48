using System;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Connector.UI
{
    /// <summary>
    /// The UI of a connector served by a connector service: each task editor hosts the service's
    /// task configuration program (taskUI) and asks the service for metadata through metadataServiceFunc.
    /// </summary>
    public class ConnectorServiceUI : IFlowConnectorUI
    {
        private readonly SharedConnectorTaskUI taskUI;
        private readonly Guid connectorServiceId;
        private readonly Func<string, Guid, string> metadataServiceFunc;

        public ConnectorServiceUI(SharedConnectorTaskUI taskUI, Guid connectorServiceId, Func<string, Guid, string> metadataServiceFunc)
        {
            this.taskUI = taskUI;
            this.connectorServiceId = connectorServiceId;
            this.metadataServiceFunc = metadataServiceFunc;
        }

        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            return new ConnectorServiceTaskEditor(taskUI, connectorServiceId, connectorInstance, storage, metadataServiceFunc);
        }
    }
}
