/*
 * Queue service for miscellaneous traffic: it fixes QueueServiceBase to the misc request and
 * response queue items and messages, and takes all queue behaviour from that base. Its only
 * addition is the name "Miscellaneous". The logger, event aggregator, runtime settings and
 * known-type repositories are all passed straight to the base constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Services
{
    public class MiscQueueService : QueueServiceBase<
        MiscRequestQueueItem,
        MiscResponseQueueItem,
        MiscOperationRequestMessage,
        MiscOperationResponseMessage>, IMiscQueueService
    {
        public MiscQueueService(
            [SuppressMessage("Usage", "CA2254:Template should be a static expression", Justification = "Not valid here.")]
            ILogger<MiscQueueService> logger, 
            IEventAggregator eventAggregator,
            IQueueRuntimeSettingsRepository runtimeSettingsRepository,
            IKnownTypeRepository knownTypeRepository)
            : base(logger, eventAggregator, runtimeSettingsRepository, knownTypeRepository) { }

        public override string Name => "Miscellaneous";
    }
}
