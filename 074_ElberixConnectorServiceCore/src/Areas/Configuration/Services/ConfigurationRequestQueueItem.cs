/*
 * Queue item whose payload is a configuration synchronization request; in the debugger it shows
 * the request's change and correlation id.
 */
using System.Diagnostics;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Shared.Configuration;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services
{
    [DebuggerDisplay("Configuration request, Change: {Message.Change}, CorrelationId: {Message.CorrelationId}")]
    public class ConfigurationRequestQueueItem : QueueItem<ConfigurationSynchronizationRequestMessage>
    {
    }
}
