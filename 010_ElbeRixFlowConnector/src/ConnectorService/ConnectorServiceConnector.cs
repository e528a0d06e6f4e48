/*
 * Connector entry point for the connector service integration: it declares no configuration keys,
 * asks for no credentials and builds ConnectorServiceTask objects from task XML. Initialize
 * records only the instance name and id, so the configuration and storage passed in are not kept.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.ConnectorService
{
    public class ConnectorServiceConnector : IFlowConnector
    {
        #region Irrelevant methods

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                // Empty enumeration.
                yield break;
            }
        }

        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string instanceName, System.Guid? connectorId)
        {
            InstanceName = instanceName;
            ConnectorId = connectorId;
        }


        public string InstanceName { get; private set; }

        public System.Guid? ConnectorId { get; private set; }
        
        public bool RequiresAuthentication { get; set; } = false;

        /// <summary>
        /// Credentials are never accepted, and RequiresAuthentication defaults to false.
        /// </summary>
        public bool TestCredentials(string user, string password)
        {
            return false;
        }

        #endregion

        public IFlowConnectorTask ParseTask(XElement element)
        {
            // With onlyConfig false, every known task element is read, not just TaskConfig.
            return ConnectorServiceTask.ParseTask(element, false);
        }

        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        /// <summary>
        /// The dictionary passed in is changed in place and the same instance is returned, so the
        /// caller's copy also loses client_secret.
        /// </summary>
        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Make sure we never export client_secret in any form.
            if (configuration.ContainsKey(ConnectorConstants.ClientSecretKey))
            {
                configuration.Remove(ConnectorConstants.ClientSecretKey);
            }

            return configuration;
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }

        public bool HasCachableTasks
        {
            get
            {
                return false;
            }
        }
    }
}
