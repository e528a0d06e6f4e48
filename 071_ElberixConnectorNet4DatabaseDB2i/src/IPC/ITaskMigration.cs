/*
 * WCF service contract for the design-time side, under a separate namespace URI. MigrateTask takes
 * an old configuration string plus a Config and returns a MigratedTask. Ping and GenericOperation
 * match the execution contract's signatures.
 */
using System.Threading.Tasks;
using System.ServiceModel;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.IPC
{
    [ServiceContract(Namespace = "http://elberix.example/connector/service/designtime/1.0")]
    public interface ITaskMigration
    {
        [OperationContract]
        Task<MigratedTask> MigrateTask(string oldConfig, Config configuration);

        [OperationContract]
        Task<PingResponse> Ping(PingRequest request);

        [OperationContract]
        Task<GenericResponse> GenericOperation(GenericRequest request);
    }
}
