/*
 * WCF service contract for the connector's execution side, under its own namespace URI. Every
 * operation is asynchronous and takes a request message. Execute also receives a Config alongside
 * its request.
 */
using System.Threading.Tasks;
using System.ServiceModel;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.IPC
{
    [ServiceContract(Namespace = "http://elberix.example/connector/service/execution/1.0")]
    public interface IConnectorExecution
    {
        [OperationContract]
        Task<ExecutionResponseMessage> Execute(ExecutionRequestMessage request, Config configuration);
        
        [OperationContract]
        Task<PingResponse> Ping(PingRequest request);

        [OperationContract]
        Task<GenericResponse> GenericOperation(GenericRequest request);
    }
}
