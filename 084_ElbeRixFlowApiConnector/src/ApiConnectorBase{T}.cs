/*
 * Binds a connector to a typed configuration class and reports that class's configuration keys and
 * authentication requirement.
 */
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
    public abstract class ApiConnectorBase<T> : ApiConnectorBase where T : ConnectorConfiguration, new()
    {
        protected T ConnectorConfiguration;

        /// <summary>
        /// Reports false until a subclass has filled ConnectorConfiguration.
        /// </summary>
        public override bool RequiresAuthentication => ConnectorConfiguration?.RequiresAuthentication ?? false;
        public override System.Collections.Generic.IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => ElbeRix.Flow.Connector.ConnectorConfiguration.GetConfigurationKeys<T>();
    }
}
