using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Shared.Execution;
using Microsoft.Extensions.Logging;

namespace Elberix.Connector.Service.Core.Areas.Execution.Services
{
    /// <summary>
    /// An <see cref="IExecutionQueueService"/> used to monitor all <see cref="IExecutionQueueService"/> 
    /// </summary>
    public class ExecutionQueueServiceMonitoringDecorator : QueueServiceMonitoringDecoratorBase<ExecutionRequestQueueItem, ExecutionResponseQueueItem, ExecutionRequestMessage, ExecutionResponseMessage>, IExecutionQueueService
    {
        /// <inheritdoc/>
        public ExecutionQueueServiceMonitoringDecorator(
            IExecutionQueueService actualService, 
            IQueueMonitoringSettingsRepository monitoringSettingsRepository, 
            ILogger<ExecutionQueueServiceMonitoringDecorator> logger) : base(
                actualService, 
                monitoringSettingsRepository, 
                logger)
        {
        }
    }
}
