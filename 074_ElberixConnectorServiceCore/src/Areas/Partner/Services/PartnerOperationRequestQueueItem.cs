/*
 * Queue item type for partner requests; the debugger shows each item by the correlation id held in
 * its message.
 */
using System.Diagnostics;
using Elberix.Connector.Service.Core.Areas.Queue.Model;

#pragma warning disable CS1591

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

[DebuggerDisplay("PartnerOperationRequest, CorrelationId: {Message.CorrelationId}")]
public class PartnerOperationRequestQueueItem : QueueItem<PartnerOperationRequestMessage>
{
 
}
