 /*
  * Concrete queue item types for metadata request and response messages, each closing QueueItem<T>
  * over the shared message types. The DebuggerDisplay on the request type shows its request kind
  * and correlation id in the debugger.
  */
 using System.Diagnostics;
using Elberix.Connector.Service.Core.Areas.Queue.Model;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    [DebuggerDisplay("Metadata request, Kind: {Message.RequestType}, CorrelationId: {Message.CorrelationId}")]
    public class MetadataRequestQueueItem : QueueItem<ApiConnector.Shared.Metadata.MetadataRequestMessage>
    {
    }

   public class MetadataResponseQueueItem : QueueItem<ApiConnector.Shared.Metadata.MetadataResponseMessage>
    {
    }
}
