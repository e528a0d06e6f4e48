/*
 * Declares two WCF service contracts in separate XML namespaces. IConnectorExecution runs an
 * ExecutionRequestMessage against a RuntimeConfig, and ITaskMigration turns an old configuration
 * string into a MigratedTask. Both also expose identical Ping and GenericOperation signatures, so
 * one class could implement both.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Database.WELTADOR10.Areas.Execution;

[ServiceContract(Namespace = "http://elberix.se/connector/service/execution/1.0")]
public interface IConnectorExecution
{
    [OperationContract]
    Task<ExecutionResponseMessage> Execute(ExecutionRequestMessage request, RuntimeConfig configuration);

    [OperationContract]
    Task<PingResponse> Ping(PingRequest request);

    [OperationContract]
    Task<GenericResponse> GenericOperation(GenericRequest request);
}

[ServiceContract(Namespace = "http://elberix.se/connector/service/designtime/1.0")]
public interface ITaskMigration
{
    [OperationContract]
    Task<MigratedTask> MigrateTask(string oldConfig, RuntimeConfig configuration);

    [OperationContract]
    Task<PingResponse> Ping(PingRequest request);

    [OperationContract]
    Task<GenericResponse> GenericOperation(GenericRequest request);
}
