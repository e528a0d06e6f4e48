/*
 * Declares two asynchronous service contracts in separate namespaces. One runs execution requests
 * against a runtime configuration, and the other migrates tasks from an older configuration
 * string. Both also expose Ping and GenericOperation with the same request and response types.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc.Model;

#pragma warning disable CS1591
namespace Elberix.Connector.Database.WELTADOR9.Areas.Execution
{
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
        /// <summary>
        /// Takes the old configuration as raw text together with the runtime settings and returns
        /// the migrated task.
        /// </summary>
        [OperationContract]
        Task<MigratedTask> MigrateTask(string oldConfig, RuntimeConfig configuration);

        [OperationContract]
        Task<PingResponse> Ping(PingRequest request);

        [OperationContract]
        Task<GenericResponse> GenericOperation(GenericRequest request);
    }
}
#pragma warning restore CS1591
