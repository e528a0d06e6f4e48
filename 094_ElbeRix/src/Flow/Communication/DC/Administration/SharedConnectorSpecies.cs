/*
 * Describes a kind of connector: its species string, display name, licence flag, the configuration
 * keys it expects and an error message. The constructor creates an empty key list, so callers can
 * add keys without a null check.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorSpecies
    {
        private string _species;
        private string _displayName;
        private bool _isLicensed;
        private List<SharedConnectorConfigurationKey> _configurationKeys;

        /// <summary>
        /// Null unless set.
        /// </summary>
        private string _errorMessage;

        public SharedConnectorSpecies()
        {
            // The setter can still replace this list with null.
            ConfigurationKeys = new List<SharedConnectorConfigurationKey>();
        }

        public string Species { get { return _species; } set { _species = value; } }
        public string DisplayName { get { return _displayName; } set { _displayName = value; } }
        public bool IsLicensed { get { return _isLicensed; } set { _isLicensed = value; } }
        public List<SharedConnectorConfigurationKey> ConfigurationKeys { get { return _configurationKeys; } set { _configurationKeys = value; } }

        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }
    }
}
