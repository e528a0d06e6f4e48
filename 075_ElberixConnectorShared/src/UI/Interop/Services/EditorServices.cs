using System.ServiceModel;
using System.Threading.Tasks;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;

namespace Elberix.Connector.UI.Interop.Services
{
	/// <summary>
	/// The task editor process's service (named pipe, "caasuiservice"): the designer starts it on a
	/// task, sizes it and exports the task's configuration from it.
	/// </summary>
	[ServiceContract(Namespace = Constants.Namespaces.DesignTimeNamespace)]
	public interface IConnectorTaskConfigurationUIService
	{
		[OperationContract]
		InitializeResponse Initialize(InitializeRequest request);

		[OperationContract]
		ExportResponse Export(ExportRequest request);

		[OperationContract]
		GenericResponse GenericOperation(GenericRequest request);

		[OperationContract]
		PingResponse Ping(PingRequest request);

		[OperationContract]
		HostingEnvironmentChangeResponse HostingEnvironmentChange(HostingEnvironmentChangeRequest request);
	}

	/// <summary>
	/// The designer's service that a task editor process calls back ("caasuihostservice").
	/// </summary>
	[ServiceContract(Namespace = Constants.Namespaces.DesignTimeNamespace)]
	public interface IUIHostService
	{
		[OperationContract]
		PingResponse Ping(PingRequest request);

		[OperationContract]
		StateChangeResponse StateChanged(StateChangeRequest request);

		[OperationContract]
		GetOperationMetadataResponse GetOperationMetadata(GetOperationMetadataRequest request);

		[OperationContract]
		CheckStringResponse IsValidVariableName(CheckStringRequest request);

		[OperationContract]
		CheckStringResponse IsReservedKeyword(CheckStringRequest request);
	}

	/// <summary>
	/// A connector's management editor process's service ("csmgmtuiservice").
	/// </summary>
	[ServiceContract(Namespace = Constants.Namespaces.DesignTimeNamespace)]
	public interface IConnectorManagementUIService
	{
		[OperationContract]
		Task<ManagementInitializeResponse> Initialize(ManagementInitializeRequest request);

		[OperationContract]
		Task<PingResponse> Ping(PingRequest request);

		[OperationContract]
		Task<HostingEnvironmentChangeResponse> HostingEnvironmentChange(HostingEnvironmentChangeRequest request);

		[OperationContract]
		Task<GenericResponse> GenericOperation(GenericRequest request);
	}

	/// <summary>
	/// The designer's service that a management editor calls back ("csmgmtuihostservice"): messages
	/// relayed to the connector service and the end of management.
	/// </summary>
	[ServiceContract(Namespace = Constants.Namespaces.DesignTimeNamespace)]
	public interface IConnectorManagementUIHost
	{
		[OperationContract]
		Task<RelayMessageResponse> SendRelayMessage(RelayMessage request);

		[OperationContract]
		Task<ManagementCompletedResponse> ManagementDone(ManagementCompletedRequest request);

		[OperationContract]
		Task<GenericResponse> GenericOperation(GenericRequest request);
	}
}
