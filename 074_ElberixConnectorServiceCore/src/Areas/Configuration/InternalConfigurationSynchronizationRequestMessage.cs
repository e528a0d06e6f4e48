/*
 * Request message that carries, besides the shared synchronization request fields, a typed
 * connector configuration of type T.
 */
using Elberix.Connector.Shared.Configuration.Model;

namespace Elberix.Connector.Service.Core.Areas.Configuration
{
    public class InternalConfigurationSynchronizationRequestMessage<T> : Elberix.Connector.Shared.Configuration.ConfigurationSynchronizationRequestMessage where T : ConnectorConfigurationBase
    {
        public T Configuration { get; set; }
    }
}
