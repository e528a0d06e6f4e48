/*
 * Turns the flat key/value settings of a connector instance into one typed configuration object
 * and checks that it names a usable base URL. ReadGlobalConfiguration walks every key, keeps the
 * ones it knows, parses the XML sub-sections and fills in defaults, so authentication and global
 * parameters are never null while logging may be. ValidateConfiguration reuses that parse, and any
 * exception from it becomes the returned message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Rest.CodeGen;
using ElbeRix.Flow.Connector.ConfigurationSubSection;

namespace ElbeRix.Flow.Connector.Rest
{
    /// <summary>
    /// Configuration class for globally storing parameters required
    /// by the web service connector
    /// </summary>
    public class RestConnectorConfiguration
    {
        #region Constants
        /// <summary>
        /// Configuration key
        /// </summary>
        public const string CONFIG_GENERATE_TAG = "Generate";

        /// <summary>
        /// Configuration key
        /// </summary>
        public const string CONFIG_BASE_URL_TAG = "BaseUrl";

        /// <summary>
        /// Holds an encoding name of the kind listed by Encoding.GetEncodings.
        /// </summary>
        public const string CONFIG_ENCODING_FOR_URL_PARAMETERS_TAG = "EncodingForUrlParameters";
        /// <summary>
        /// Configuration key
        /// </summary>
        public const string CONFIG_VERSION_TAG = "Version";

        /// <summary>
        /// Configuration key
        /// </summary>
        public const string CONFIG_PROJECT_TAG = "RestProject";

        /// <summary>
        /// Configuration key
        /// </summary>
        public const string CONFIG_GENERATE_SUCCESS_TAG = "GenerateSuccess";

        /// <summary>
        /// This key and the next two hold XML sub-sections, which are parsed with
        /// ConnectorConfigurationSubSection.FromXml; cacheMetadata holds a yes/no key.
        /// </summary>
        public const string CONFIG_LOGGING_TAG = "restConnectorLoggingConfiguration";

        public const string CONFIG_AUTHENTICATION = "restConnectorAuthentication";

        public const string CONFIG_GLOBALPARAMETERS = "restConnectorGlobalParameters";

        public const string CONFIG_CACHEMETADATA = "cacheMetadata";

        #endregion

        #region Construction

        /// <summary>
        /// Constructigon
        /// </summary>
        public RestConnectorConfiguration()
        {
            // UTF-8 is the default when no encoding is configured.
            EncodingForUrlParameters = Encoding.UTF8;
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Validates the connector configuration for mandatory fields
        /// </summary>
        /// <param name="connectorConfigurationConfiguration">The configuration</param>
        /// <returns>An empty string if it's valid, otherwise a cause of the invalidity</returns>
        public static string ValidateConfiguration(Dictionary<string, string> connectorConfigurationConfiguration)
        {
            try
            {
                var configuration = RestConnectorConfiguration.ReadGlobalConfiguration(connectorConfigurationConfiguration);
                // A value of only whitespace counts as missing.
                if (string.IsNullOrWhiteSpace(configuration.BaseUrl))
                {
                    return "Missing base url";
                }
                // Constructed only to test the text. A relative or malformed address such as
                // "api/v1" throws, and its message becomes the result.
                new Uri(configuration.BaseUrl);
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion

        #region Non-Public methods

        /// <summary>
        /// Converts an isolated storage configuration to a Configuration
        /// </summary>
        public static RestConnectorConfiguration ReadGlobalConfiguration(IReadOnlyDictionary<string, string> configuration)
        {
            // Defaults for absent keys; keys that the switch does not list are ignored.
            var baseUrl = string.Empty;

            var encodingForUrlParameters = string.Empty;
            var version = "1.0.0.0";
            var connProjBasis = "";
            RestConnectorLoggingConfiguration conLoggingConfiguration = null;
            RestConnectorAuthenticationConfiguration restAuthentication = null;
            RestConnectorGlobalParameterConfiguration restGlobalParameters = null;
            var cacheMetadata = string.Empty;
            // Each known key is read once per pass; if the dictionary lacks a key, its default
            // above is kept.
            foreach (var key in configuration.Keys)
            {
                var val = configuration[key];
                switch (key)
                {
                    case CONFIG_BASE_URL_TAG: 
                        baseUrl = val;
                        break;
                    case CONFIG_ENCODING_FOR_URL_PARAMETERS_TAG:
                        encodingForUrlParameters = val;
                        break;
                    case CONFIG_VERSION_TAG:
                        version = string.IsNullOrWhiteSpace(val) ? "1.0.0.0" : val;
                        break;
                    case CONFIG_PROJECT_TAG:
                        connProjBasis = val;
                        break;
                    case CONFIG_LOGGING_TAG:
                        conLoggingConfiguration = ConnectorConfigurationSubSection.FromXml<RestConnectorLoggingConfiguration>(val);
                        break;
                    case CONFIG_AUTHENTICATION:
                        restAuthentication = ConnectorConfigurationSubSection.FromXml<RestConnectorAuthenticationConfiguration>(val);
                        break;
                    case CONFIG_GLOBALPARAMETERS:
                        restGlobalParameters = ConnectorConfigurationSubSection.FromXml<RestConnectorGlobalParameterConfiguration>(val);
                        break;
                    case CONFIG_CACHEMETADATA:
                        cacheMetadata = val;
                        break;
                }
            }

            // Encoding.GetEncoding throws on a name it does not know, which fails the whole read
            // and, through ValidateConfiguration, becomes its message. Metadata caching is on when
            // its value is blank; otherwise YesNoEnumerationKeyToBool decides.
            return new RestConnectorConfiguration()
            {
                EncodingForUrlParameters = !string.IsNullOrWhiteSpace(encodingForUrlParameters) ? Encoding.GetEncoding(encodingForUrlParameters) : Encoding.UTF8,
                BaseUrl = baseUrl,
                Version = version,
                ConnectorProjectBasis = connProjBasis,
                LoggingConfiguration = conLoggingConfiguration,
                AuthenticationConfiguration = restAuthentication ?? new RestConnectorAuthenticationConfiguration(),
                GlobalParameterConfiguration = restGlobalParameters ?? new RestConnectorGlobalParameterConfiguration(),
                CacheMetadata = string.IsNullOrWhiteSpace(cacheMetadata) || ConnectorConfigurationKey.YesNoEnumerationKeyToBool(cacheMetadata)
            };
        }
        #endregion

        /// <summary>
        /// Set by RestServiceConnectorApiSource before the object is registered in its container;
        /// it is not read from the dictionary.
        /// </summary>
        internal string InstanceName { get; set; }

        public string BaseUrl { get; set; }

        public Encoding EncodingForUrlParameters { get; set; }

        public string Version { get; set; }

        public bool CacheMetadata { get; set; }

        /// <summary>
        /// Base64 text of the stored connector project, decoded when a new assembly is generated.
        /// </summary>
        public string ConnectorProjectBasis { get; set; }

        public RestConnectorLoggingConfiguration LoggingConfiguration { get; set; }

        public RestConnectorAuthenticationConfiguration AuthenticationConfiguration { get; set; }
        public RestConnectorGlobalParameterConfiguration GlobalParameterConfiguration { get; set; }
    }
}
