/*
 * Queue item type carrying a partner response message back to the awaiting request.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Model;

#pragma warning disable CS1591

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;
public class PartnerOperationResponseQueueItem : QueueItem<PartnerOperationResponseMessage>
{
}
