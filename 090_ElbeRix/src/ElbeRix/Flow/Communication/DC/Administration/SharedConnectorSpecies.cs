/*
 * Describes a connector Species, whether it is licensed, and the configuration keys it accepts;
 * the constructor starts ConfigurationKeys as an empty list so keys can be added at once.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorSpecies
    {
        public SharedConnectorSpecies()
        {
            ConfigurationKeys = new List<SharedConnectorConfigurationKey>();
        }

        public String Species { get; set; }

        public Guid? ConnectorService { get; set; }

        public bool IsConnectorService
        {
            get
            {
                // Same rule as SharedConnectorConfiguration.IsConnectorService: a null id and
                // Guid.Empty both give false.
                if (ConnectorService != null)
                    return ConnectorService.Value != Guid.Empty;
                else
                    return false;
            }
        }

        public String DisplayName { get; set; }

        public bool IsLicensed { get; set; }

        public List<SharedConnectorConfigurationKey> ConfigurationKeys { get; set; }

        public string ErrorMessage { get; set; }
    }
}
