/*
 * Factory contract that creates a task editor from a connector and its storage.
 */
namespace ElbeRix.Flow.Connector.UI
{
	public interface IFlowConnectorUI
	{
		IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage);
	}
}
