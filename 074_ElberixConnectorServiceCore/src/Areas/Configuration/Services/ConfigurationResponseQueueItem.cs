/*
 * Queue item whose payload is a configuration synchronization response message.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Shared.Configuration;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services
{
    public class ConfigurationResponseQueueItem : QueueItem<ConfigurationSynchronizationResponseMessage>
    {
    }
}
