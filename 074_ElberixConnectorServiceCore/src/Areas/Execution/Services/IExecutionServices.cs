using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Service.Core.Areas.Execution.Services
{
    public interface IExecutionQueueService : IQueueService<Model.ExecutionRequestQueueItem, Model.ExecutionResponseQueueItem, ExecutionRequestMessage, ExecutionResponseMessage>
    {
    }

    /// <summary>The worker manager that runs queued execution requests.</summary>
    public interface IExecutionService : IWorkerManager
    {
    }

    /// <summary>Fetches execution requests from the partners.</summary>
    public interface IExecutionRequestService : IRequestConsumerWorkerManager
    {
    }

    /// <summary>Sends execution answers to the partners.</summary>
    public interface IExecutionResponseService : IWorkerManager
    {
    }
}
