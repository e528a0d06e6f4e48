/*
 * Connects the flow engine to a REST service through an assembly generated from a stored project.
 * The constructor sets up a private Unity container with one intercepted IRestApi per container,
 * and CreateApiSource reads the global configuration once and builds a
 * RestServiceConnectorApiSource over that container. GetClientCredentials, RequiresAuthentication
 * and CacheMetadata also use the configuration read there, so they answer from empty or default
 * values until CreateApiSource has run with an instance name. ConfigurationKeys describes the
 * settings shown for an instance, and ConfigurationForJsonExport strips the project data and the
 * secrets before export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.ConfigurationSubSection;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;
using System.Xml.Linq;
using System.Text;

namespace ElbeRix.Flow.Connector.Rest
{
    /// <summary>
    /// The REST service web service connector
    /// </summary>
    public class RestConnector : AssemblyGenerationConnectorBase<ConnectorProject>
    {
        #region Fields
        /// <summary>
        /// Schema namespace, exposed through Namespace as an XNamespace.
        /// </summary>
        public const string CurrentRestConnectorNamespace = "http://elberix.se/connector/rest/1.1";
        /// <summary>
        /// Set on the first CreateApiSource call that has an instance name; null before that.
        /// </summary>
        private RestConnectorConfiguration connectorConfiguration;
        /// <summary>
        /// Cached source, built once and returned on every later call.
        /// </summary>
        private RestServiceConnectorApiSource apiSource;
        private readonly IUnityContainer container;
        #endregion

        #region Properties

        public XNamespace Namespace => CurrentRestConnectorNamespace;
        #endregion




        #region Construction

        /// <summary>
        /// Registers IRestApi as one shared instance per container, wrapped by an interface
        /// interceptor that runs policy injection, so each resolve returns that same intercepted
        /// object.
        /// </summary>
        public RestConnector()
        {
            container = new UnityContainer();
            container.AddNewExtension<Interception>();
            container.RegisterType<IRestApi, RestApi>(
                new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<InterfaceInterceptor>()
            );
        }
        #endregion
        #region Overridden methods

        /// <inheritdoc/>
        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // Without an instance name nothing is cached and a not-loaded placeholder is returned,
            // so a later call with a name still builds the real source.
            if (string.IsNullOrWhiteSpace(InstanceName))
            {
                return new WebServiceConnectorNotLoadedApiSource();
            }

            // Only the first call reads the configuration; later calls return the cached source
            // and ignore the dictionary passed in.
            if (apiSource == null)
            {
                connectorConfiguration = RestConnectorConfiguration.ReadGlobalConfiguration(configuration);
                apiSource = new RestServiceConnectorApiSource(container, this, connectorConfiguration, Storage, InstanceName);
            }
            return apiSource;
        }

        /// <inheritdoc/>
        public override IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                yield return new ConnectorConfigurationKey("RestProject", "REST connector project", ConnectorConfigurationKey.DataType.Binary, false);
                yield return new ConnectorConfigurationKey("Version", "Version", ConnectorConfigurationKey.DataType.String, false);
                yield return new ConnectorConfigurationKey("GenerateSuccess", "Not to be shown in UI", ConnectorConfigurationKey.DataType.String, null);

                ConnectorConfigurationKey baseAddressKey = new ConnectorConfigurationKey("BaseUrl", "Base address", true);
                yield return baseAddressKey;
                yield return new ConnectorConfigurationKey("restConnectorAuthentication", "Authentication",
                    ConnectorConfigurationKey.DataType.Complex, typeof(RestConnectorAuthenticationConfiguration));
                yield return new ConnectorConfigurationKey("restConnectorGlobalParameters", "Global parameters",
                  ConnectorConfigurationKey.DataType.Complex, typeof(RestConnectorGlobalParameterConfiguration));
                // Distinct by Name runs before ToDictionary, which would throw on a repeated
                // encoding name. The resulting map goes from name to display name.
                yield return new ConnectorConfigurationKey("EncodingForUrlParameters", "Encoding for url parameters",
                    new List<EncodingInfo>(Encoding.GetEncodings())
                        .Distinct(encodingInfo => encodingInfo.Name)
                        .ToDictionary(encodingInfo => encodingInfo.Name, encodingInfo => encodingInfo.DisplayName), true);
                

                yield return new ConnectorConfigurationKey(
                    "cacheMetadata", "Cache metadata", ConnectorConfigurationKey.YesNoEnumeration);

                yield return new ConnectorConfigurationKey(
                    "restConnectorLoggingConfiguration",
                    "Logging",
                    ConnectorConfigurationKey.DataType.Complex, typeof(RestConnectorLoggingConfiguration));
            }
        }

        /// <summary>
        /// Changes the given dictionary in place and returns it. It drops the project blob and
        /// blanks the password, the API keys and the OAuth2 client secret. If the authentication
        /// XML parses to null, that entry is left untouched.
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            if (configuration.ContainsKey("RestProject"))
            {
                configuration.Remove("RestProject");
            }
            if (configuration.ContainsKey("restConnectorAuthentication"))
            {
                var existingAuth = ConnectorConfigurationSubSection.FromXml<RestConnectorAuthenticationConfiguration>(configuration["restConnectorAuthentication"]);

                if (existingAuth == null)
                {
                    return configuration;
                }

                existingAuth.Password = string.Empty;
                existingAuth.ApiKeys.Clear();
                if(existingAuth.OAuth2AuthorizationCodeConfiguration != null)
                {
                    existingAuth.OAuth2AuthorizationCodeConfiguration.ClientSecret = string.Empty;
                }
                // Writes the scrubbed section back as XML under the same key.
                configuration["restConnectorAuthentication"] = existingAuth.ToXml();
            }
            return configuration;
        }

        public override Dictionary<string, string> GetClientCredentials()
        {
            // Null until CreateApiSource has read the configuration, which gives an empty
            // dictionary.
            OAuth2AuthorizationCodeConfiguration _oauth = connectorConfiguration?.AuthenticationConfiguration?.OAuth2AuthorizationCodeConfiguration;
            if (_oauth == null || !_oauth.Enabled)
            {
                return new Dictionary<string, string>();
            }
            return connectorConfiguration.AuthenticationConfiguration.OAuth2AuthorizationCodeConfiguration.ToDictionary();
        }

        /// <inheritdoc/>
        public override bool RequiresAuthentication
        {
            get
            {
                // True when no basic username is configured, including before the configuration
                // has been read.
                return string.IsNullOrEmpty(connectorConfiguration?.AuthenticationConfiguration?.Username);
            }
        }

        /// <summary>
        /// Tests the credentials
        /// </summary>
        /// <param name="user">The username</param>
        /// <param name="password">The password</param>
        /// <returns>True if the credentials are valid, false otherwise</returns>
        public override bool TestCredentials(string user, string password)
        {
            // Accepts any user and password without checking them.
            return true;
        }

        /// <inheritdoc/>
        public override bool CacheMetadata => connectorConfiguration?.CacheMetadata ?? false;

        /// <inheritdoc/>
        public override bool SupportsIterators => true;

        protected override string ConnectorExtension => "RestConnector";


        /// <summary>
        /// Always throws; the api source generates its assembly through the generator service.
        /// </summary>
        public override CompiledAssembly GenerateConnector(ConnectorProject basis, string connectorName, Version assemblyVersion, IOperationProgressInfo operationProgressInfo)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
