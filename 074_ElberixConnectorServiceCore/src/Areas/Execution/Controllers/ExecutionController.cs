/*
 * Exposes execution queue entries over HTTP by closing the generic queue-entry controller base
 * over the execution queue service and its request and response types. It adds no members of its
 * own, so every endpoint and its handling come from the base. The constructor only forwards its
 * six dependencies to the base.
 */
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Controllers;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Service.Core.Areas.Execution.Controllers
{
    /// <summary>
    /// The type arguments must stay in the order the base expects: the queue service, then the
    /// request and response queue items, then the request and response messages.
    /// </summary>
    public class ExecutionController : QueueEntryControllerBase<
        IExecutionQueueService,
        ExecutionRequestQueueItem,
        ExecutionResponseQueueItem,
        ExecutionRequestMessage,
        ExecutionResponseMessage>
    {
        
        /// <summary>
        /// The logger is typed by the closed base class rather than by this controller, so its
        /// arguments must match the base list exactly.
        /// </summary>
        public ExecutionController(
            IExecutionQueueService queueService, 
            IPartnerRepository partnerRepository, 
            IRequestContextFactory requestContextFactory, 
            IEnvironmentService environmentService,
            IKnownTypeRepository knownTypeRepository,
            ILogger<QueueEntryControllerBase<
                IExecutionQueueService,
                ExecutionRequestQueueItem,
                ExecutionResponseQueueItem,
                ExecutionRequestMessage,
                ExecutionResponseMessage>> logger) 
            : base(queueService, partnerRepository, requestContextFactory, environmentService, knownTypeRepository, logger)
        {
        }
    }
}
