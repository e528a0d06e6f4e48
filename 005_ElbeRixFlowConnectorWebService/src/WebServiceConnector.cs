/*
 * Configures a web service connector from a flat key/value dictionary, generates and compiles a
 * client assembly from a WSDL address, and runs operations through that assembly.
 * WebServiceConnector parses the settings once into a WebServiceConnectorConfiguration and hands
 * that object, by reference, to a single cached WebServiceConnectorApiSource. On the first Execute
 * or metadata request, the source either generates and stores a new assembly version or picks the
 * highest stored one, then loads it and registers an assembly resolver. Before each call it
 * rebuilds the WCF channel factory from client credentials plus an optional Basic or OAuth
 * password-grant Authorization header, and OAuth tokens are cached in a static dictionary shared
 * by all sources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using System.Linq;
using ElbeRix.Framework.Serialization;
using OperationDescription = ElbeRix.Flow.ApiConnector.Contracts.OperationDescription;

namespace ElbeRix.Flow.Connector.WebService
{
    /// <summary>
    /// Connector entry point: it declares the configuration keys, turns the stored dictionary into
    /// a configuration object, and produces assemblies through WebServiceConnectorGenerator.
    /// </summary>
    public class WebServiceConnector : AssemblyGenerationConnectorBase<WsdlInfo>
    {
        /// <summary>
        /// True only when HTTP auth is enabled and the selected setting has no stored username, so
        /// the caller must supply credentials. The basic check counts only an empty name as
        /// missing, while the OAuth check also counts whitespace. Any SettingToUse other than
        /// "BasicSettings" is read as OAuth. The property reads connectorConfiguration, which only
        /// CreateApiSource sets, so that call has to come first.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get
            {
                if (this.connectorConfiguration.HttpAuthSection != null
                    && (this.connectorConfiguration.HttpAuthSection.HttpAuthSettings?.Enabled ?? false))
                {
                    if (this.connectorConfiguration.HttpAuthSection.HttpAuthSettings.SettingToUse == "BasicSettings")
                        return string.IsNullOrEmpty(this.connectorConfiguration.HttpAuthSection.HttpAuthSettings.BasicSettings.Username);
                    return string.IsNullOrWhiteSpace(this.connectorConfiguration.HttpAuthSection.HttpAuthSettings.OAuthSettings.Username);
                }

                return false;
            }
        }

        /// <summary>
        /// Both fields are set together by the first CreateApiSource call that has an instance
        /// name.
        /// </summary>
        private WebServiceConnectorApiSource apiSource;
        private WebServiceConnectorConfiguration connectorConfiguration;

        /// <summary>
        /// Without an instance name, a placeholder source is returned and nothing is cached.
        /// Otherwise the configuration is parsed and the source is built only on the first call;
        /// later calls return the same source and ignore the dictionary passed in.
        /// </summary>
        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            if (string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return new WebServiceConnectorNotLoadedApiSource();
            }

            if (this.apiSource == null)
            {
                this.connectorConfiguration = ReadGlobalConfiguration(configuration);
                this.apiSource = new WebServiceConnectorApiSource(this, this.connectorConfiguration, this.Storage, this.InstanceName);
            }

            return this.apiSource;
        }

        protected override string ConnectorExtension { get { return "WebServiceConnector"; } }

        /// <summary>
        /// The HTTP auth key is an assembly-qualified type name, and ReadGlobalConfiguration
        /// matches that exact string to parse its value as an HttpAuthSection.
        /// </summary>
        public override IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                yield return new ConnectorConfigurationKey("Generate", "Create/update Connector", ConnectorConfigurationKey.DataType.ButtonWithToggle, false);
                yield return new ConnectorConfigurationKey("Version", "Version", ConnectorConfigurationKey.DataType.String, null);
                yield return new ConnectorConfigurationKey("GenerateSuccess", "Not to be shown in UI", ConnectorConfigurationKey.DataType.String, null);
                yield return new ConnectorConfigurationKey("Binding", "Runtime configuration", ConnectorConfigurationKey.DataType.Binding, false);
                yield return new ConnectorConfigurationKey("ClientCredentials", "Client credentials", ConnectorConfigurationKey.DataType.SectionWrapperTag, null);
                yield return new ConnectorConfigurationKey("MexHttpCredentialUser", "MexUser", ConnectorConfigurationKey.DataType.String, null);
                yield return new ConnectorConfigurationKey("MexHttpCredentialPassword", "MexPassword", ConnectorConfigurationKey.DataType.Password, null);
                yield return new ConnectorConfigurationKey("MexHttpCredentialDomain", "MexDomain", ConnectorConfigurationKey.DataType.String, null);
                yield return new ConnectorConfigurationKey("ElbeRix.Flow.ApiConnector.WebServiceApi.HttpAuthSection, ElbeRix.Flow.ApiConnector", "Http auth", ConnectorConfigurationKey.DataType.SectionWrapperSwitch, null);
            }
        }

        protected static WebServiceConnectorConfiguration ReadGlobalConfiguration(IReadOnlyDictionary<string, string> configuration)
        {
            string binding = string.Empty;
            string contract = string.Empty;
            string version = "1.0.0.0";
            ClientCredentials clientCredentials = null;
            HttpAuthSection httpAuthSection = null;
            string mexUser = string.Empty;
            string mexPassword = string.Empty;
            string mexDomain = string.Empty;

            foreach (var key in configuration.Keys)
            {
                string val = configuration[key];
                switch (key)
                {
                    case "Binding":
                        binding = val;
                        break;
                    case "Generate":
                        contract = val;
                        break;
                    case "Version":
                        version = val;
                        break;
                    case "MexHttpCredentialUser":
                        mexUser = val;
                        break;
                    case "MexHttpCredentialPassword":
                        mexPassword = val;
                        break;
                    case "MexHttpCredentialDomain":
                        mexDomain = val;
                        break;
                    case "ClientCredentials":
                        clientCredentials = ParseClientCredentials(val);
                        break;
                    case "ElbeRix.Flow.ApiConnector.WebServiceApi.HttpAuthSection, ElbeRix.Flow.ApiConnector":
                        httpAuthSection = ConnectorConfigurationSubSection.FromXml<HttpAuthSection>(val);
                        break;
                }
            }

            return new WebServiceConnectorConfiguration
            {
                Config = binding,
                Contract = contract,
                Version = version,
                ClientCredentials = clientCredentials,
                MexHttpCredentialUser = mexUser,
                MexHttpCredentialPassword = mexPassword,
                MexHttpCredentialDomain = mexDomain,
                HttpAuthSection = httpAuthSection
            };
        }

        /// <summary>
        /// A blank value yields default WCF ClientCredentials. Otherwise the Windows, user name and
        /// HTTP digest parts of the wrapped XML are copied, with domain and impersonation level for
        /// the two parts that use NetworkCredential.
        /// </summary>
        private static ClientCredentials ParseClientCredentials(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return new ClientCredentials();

            var wrapped = WcfClientCredentialsWrapped.FromXml(value);

            return new ClientCredentials
            {
                Windows = { ClientCredential = new NetworkCredential(wrapped.Windows.UserName, wrapped.Windows.Password, wrapped.Windows.Domain), AllowedImpersonationLevel = wrapped.Windows.AllowedImpersonationLevel },
                UserName = { UserName = wrapped.UserName.UserName, Password = wrapped.UserName.Password },
                HttpDigest = { ClientCredential = new NetworkCredential(wrapped.HttpDigest.UserName, wrapped.HttpDigest.Password, wrapped.HttpDigest.Domain), AllowedImpersonationLevel = wrapped.HttpDigest.AllowedImpersonationLevel }
            };
        }

        /// <summary>
        /// The generated code's namespace comes from GetAssemblyName(connectorName). The WSDL
        /// address and metadata-exchange credentials go straight to the generator, along with the
        /// progress info, which the api source passes as null.
        /// </summary>
        public override CompiledAssembly GenerateConnector(WsdlInfo wsdlUri, string connectorName, Version assemblyVersion, IOperationProgressInfo operationProgressInfo)
        {
            var generator = new WebServiceConnectorGenerator();
            var parameters = new ConnectorGenerationParameters
            {
                Version = assemblyVersion,
                Namespace = this.GetAssemblyName(connectorName)
            };
            return generator.GenerateConnector(operationProgressInfo, wsdlUri.UriToWsdl, wsdlUri.MexHttpCredentials, parameters);
        }

        /// <summary>
        /// Mutates and returns the same dictionary with secrets stripped. The metadata-exchange
        /// password and the HTTP credentials entry are removed, and the three passwords inside the
        /// client-credentials XML are blanked while the user names stay. A "ClientCredentials"
        /// entry must be present, because the indexer read throws KeyNotFoundException when it is
        /// missing.
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            configuration.Remove("MexHttpCredentialPassword");

            WcfClientCredentialsWrapped wrapped = WcfClientCredentialsWrapped.FromXml(configuration["ClientCredentials"]);
            wrapped.UserName.Password = string.Empty;
            wrapped.HttpDigest.Password = string.Empty;
            wrapped.Windows.Password = string.Empty;
            configuration["ClientCredentials"] = wrapped.ToXml();

            configuration.Remove(WebServiceConnectorConfiguration.CONFIG_HTTPCREDENTIALS_TAG);

            return configuration;
        }
    }

    /// <summary>
    /// Holds the configuration object it shares with the connector. After first use it also holds
    /// the loaded assembly source and the resolver delegate that Execute subscribes around each
    /// call.
    /// </summary>
    public class WebServiceConnectorApiSource : IApiSourceExtended
    {
        private readonly WebServiceConnectorConfiguration configuration;
        private readonly IFlowConnectorPrivateStorage storage;
        private readonly string instanceName;

        /// <summary>
        /// Null until InitializeAssemblyApiSource runs; both Execute and MetadataService test it to
        /// decide on lazy setup.
        /// </summary>
        private AssemblyApiSource assemblyApiSource;

        private readonly WebServiceConnector connector;
        private ResolveEventHandler _resolveHandler;


        public WebServiceConnectorApiSource(WebServiceConnector connector, WebServiceConnectorConfiguration configuration,
            IFlowConnectorPrivateStorage storage, string instanceName)
        {
            this.connector = connector;
            this.configuration = configuration;
            this.storage = storage;
            this.instanceName = instanceName;
        }

        /// <summary>
        /// The assembly source is built lazily on the first call; the authorization header is
        /// built from the username and password of each call.
        /// </summary>
        public Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
        {
            if (this.assemblyApiSource == null)
            {
                this.InitializeAssemblyApiSource(username, password);
            }
            else
            {
                // Rebuilt on every call after the first, so that the Authorization header reflects
                // this call's username and password.
                this.SetChannelFactory(username, password);
            }

            // InitializeAssemblyApiSource already subscribes this handler, so removing it first
            // keeps exactly one subscription of the delegate during the call.
            AppDomain.CurrentDomain.AssemblyResolve -= this._resolveHandler;
            AppDomain.CurrentDomain.AssemblyResolve += this._resolveHandler;

            try
            {
                return this.assemblyApiSource.Execute(operation, username, password, taskAuthorization, trinkets, treasurer, packingKit, tableTrinketFactory);
            }
            finally
            {
                // Dynamically generated assemblies don't unload when Domain is cleaned so have to do it manually:
                // the AssemblyResolve handler is removed after each execution and added again before the next one.
                AppDomain.CurrentDomain.AssemblyResolve -= this._resolveHandler;


            }
        }

        /// <summary>
        /// Chooses which assembly version to load, generating one when needed, then loads it,
        /// installs a resolver, prepares the WCF configuration file and builds the channel factory.
        /// It runs once per source, guarded by the null check on assemblyApiSource, and it
        /// overwrites configuration.Config with a file path that SetChannelFactory reads
        /// afterwards.
        /// </summary>
        private void InitializeAssemblyApiSource(string username = null, string password = null)
        {
            var version = new Version(this.configuration.Version);
            var highestVersionSoFar = this.connector.GetCurrentVersionOfConnectorOrNull(this.storage, this.instanceName);

            string assemblyNameBase;

            if (highestVersionSoFar == null || version > highestVersionSoFar)
            {
                highestVersionSoFar = this.connector.GetNextVersionOfConnector(this.storage, this.instanceName);

                if (version > highestVersionSoFar)
                {
                    highestVersionSoFar = version;
                }

                assemblyNameBase = CSharpCompiler.GetAssemblyName(this.connector.GetAssemblyName(this.instanceName), highestVersionSoFar).Name;

                try
                {
                    var result = this.connector.GenerateConnector(
                            new WsdlInfo
                            {
                                UriToWsdl = new Uri(this.configuration.Contract),
                                MexHttpCredentials = new NetworkCredential(this.configuration.MexHttpCredentialUser, this.configuration.MexHttpCredentialPassword, this.configuration.MexHttpCredentialDomain)
                            },
                            this.instanceName, highestVersionSoFar, null);

                    // The generated configuration is saved under the same base name that the
                    // binding check below tests. After a fresh generation that file therefore
                    // exists, and the stored binding text is not written over it.
                    result.AssemblyConfiguration.SaveAs(this.storage.GetAbsolutPath(assemblyNameBase + ".config"));

                    using (Stream file = this.storage.OpenWrite(assemblyNameBase + ".dll"))
                    {
                        file.Write(result.BinaryImage, 0, result.BinaryImage.Length);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in generation or writing is rethrown as a plain Exception, with
                    // the original as the inner exception.
                    throw new Exception(
                        "Failed to generate missing web service connector. Please try to re-create from connector configuration. Details: " + ex.Message,
                        ex);
                }
            }
            else
            {
                assemblyNameBase = CSharpCompiler.GetAssemblyName(this.connector.GetAssemblyName(this.instanceName), highestVersionSoFar).Name;
            }

            var assemblyName = new AssemblyName { CodeBase = this.storage.GetAbsolutPath(assemblyNameBase + ".dll") };

            // Loaded from the storage path via CodeBase. The resolver answers only requests for
            // this exact full name and returns null for any other, which lets other handlers try.
            var assembly = Assembly.Load(assemblyName);
            ResolveEventHandler resolveHandler = delegate (object sender, ResolveEventArgs args)
            {
                return (args.Name != assembly.FullName) ? null : assembly;
            };
            AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
            this._resolveHandler = resolveHandler;

            this.assemblyApiSource = new AssemblyApiSource(assembly) { MethodSelectionPredicate = AssemblyApiSource.MethodSelectionPredicates.ApiMethodSelectionPredicate };

            var configFileName = assemblyNameBase + ".config";
            var configFilePath = this.storage.GetAbsolutPath(configFileName);

            // The binding text is written only when it is non-blank and no config file for this
            // version exists yet, so an existing file is never replaced.
            if (!string.IsNullOrWhiteSpace(this.configuration.Config) && !File.Exists(configFilePath))
            {
                try
                {
                    this.storage.WriteAllText(configFileName, this.configuration.Config, true);
                }
                catch
                {
                    // If writing fails then write to a random file name instead
                    configFileName = "1c_" + Guid.NewGuid().ToString("N") + ".config";
                    // The random name has the same prefix that the cleanup loop below looks for,
                    // so a fallback file like this is deleted once it is older than ten days and
                    // no longer the current one.
                    this.storage.WriteAllText(configFileName, this.configuration.Config, true);
                    configFilePath = this.storage.GetAbsolutPath(configFileName);
                }
            }

            // From here on, Config holds a file path rather than the binding text, also for the
            // connector, which shares this object. It is set even when no file was written.
            this.configuration.Config = configFilePath;

            this.SetChannelFactory(username, password);

            // Removes prefixed fallback config files last written more than ten days ago, skipping
            // the file this source now uses.
            foreach (var file in this.storage.Files.Where(f => f.Name.StartsWith("1c_") && f.Extension == ".config"
                && f.Name != configFileName && (DateTime.Now - f.LastWriteTime).TotalDays > 10))
            {
                this.storage.TryDelete(file.Name);
            }

        }

        /// <summary>
        /// Builds a fresh ChannelFactoryBuilder from the config file, the client credentials and,
        /// when HTTP auth is enabled, an Authorization header behavior. It stores the factory with
        /// the configuration as CtorArguments, replacing the arguments from the previous call.
        /// </summary>
        private void SetChannelFactory(string username, string password)
        {
            // Because Config holds a path here, this condition is false only when the storage
            // path itself is blank.
            var config = string.IsNullOrWhiteSpace(this.configuration.Config) ? null : new WcfConfiguration(this.configuration.Config);

            var endpointBehaviors = new List<IEndpointBehavior>
            {
                this.configuration.ClientCredentials
            };

            if (this.configuration.HttpAuthSection != null
                && (this.configuration.HttpAuthSection.HttpAuthSettings?.Enabled ?? false))
            {
                // Any SettingToUse other than "BasicSettings" takes the OAuth path, matching
                // RequiresAuthentication.
                if (this.configuration.HttpAuthSection.HttpAuthSettings.SettingToUse == "BasicSettings")
                {
                    var authHeaderValue = this.GetBasicAuthHeader(
                        this.configuration.HttpAuthSection.HttpAuthSettings.BasicSettings,
                        username,
                        password);
                    endpointBehaviors.Add(new AuthorizationHeaderEndpointBehavior(authHeaderValue));
                }
                else
                {
                    var authHeaderValue = this.GetOAuth2Header(
                        this.configuration.HttpAuthSection.HttpAuthSettings.OAuthSettings,
                        username,
                        password);
                    endpointBehaviors.Add(new AuthorizationHeaderEndpointBehavior(authHeaderValue));
                }
            }

            var factory = new ChannelFactoryBuilder(config, endpointBehaviors.ToArray(), null);
            this.assemblyApiSource.CtorArguments = new object[] { this.configuration, factory };
        }

        /// <summary>
        /// Each override replaces its stored value only when it is non-blank, and the two are
        /// checked independently. Example: user "a" with password "b" gives "a:b", which is UTF-8
        /// bytes 61 3A 62 and Base64 "YTpi", so the header is "Basic YTpi".
        /// </summary>
        private string GetBasicAuthHeader(BasicSettings authSettings, string overrideUsername, string overridePassword)
        {
            var username = string.IsNullOrWhiteSpace(overrideUsername) ? authSettings.Username : overrideUsername;
            var password = string.IsNullOrWhiteSpace(overridePassword) ? authSettings.Password : overridePassword;

            var concat = $"{username}:{password}";
            var encoding = System.Text.Encoding.UTF8;

            return "Basic " + Convert.ToBase64String(encoding.GetBytes(concat));
        }

        /// <summary>
        /// Can trigger initialization without credentials. In that case a Basic header falls back
        /// to the stored settings, and OAuth uses null overrides.
        /// </summary>
        public ElbeRix.Flow.ApiConnector.Contracts.IApiConnectorMetadataService MetadataService
        {
            get
            {
                if (this.assemblyApiSource == null)
                {
                    this.InitializeAssemblyApiSource();
                }

                return this.assemblyApiSource.MetadataService;
            }
        }

        /// <summary>
        /// Returns the cached header for this instance and these credentials unless it is absent or
        /// more than a minute past its expiry; in that case it recurses with forceNewToken to fetch
        /// a new one. Example: a token expiring at 10:00 is still returned at 10:00:30 and is
        /// fetched again after 10:01.
        /// </summary>
        private string GetOAuth2Header(OAuthPasswordGrantSettings authSettings, string overrideUsername, string overridePassword, bool forceNewToken = false)
        {
            // The key is plain concatenation, so null overrides give just the instance name.
            var key = this.instanceName + overrideUsername + overridePassword;

            if (forceNewToken == true)
            {
                // Posts the password-grant form to the token endpoint and blocks on the result. A
                // non-success status makes EnsureSuccessStatusCode throw HttpRequestException.
                using (HttpClient client = new HttpClient())
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(authSettings.ToDictionaryForPasswordGrant(overrideUsername, overridePassword)))
                using (HttpResponseMessage response = Task.Run(async () => await client.PostAsync(authSettings.TokenEndpoint, content)).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();

                    var output = JObject.Parse(Task.Run(async () => await response.Content.ReadAsStringAsync()).GetAwaiter().GetResult());
                    // A missing token_type defaults to Bearer, so access token "abc" gives the
                    // header "Bearer abc".
                    string type = output["token_type"]?.Value<string>() ?? "Bearer";

                    if (output["access_token"] == null) throw new Exception("No 'access_token' from provider");

                    string headerValue = $"{type} {output["access_token"].Value<string>()}";

                    // Only tokens that report expires_in, read as seconds, are cached; any other
                    // token is fetched again on every call.
                    if (output["expires_in"] != null) Tokens[key] = new TokenInfo { TokenHeaderValue = headerValue, Expiration = DateTime.Now.AddSeconds(output["expires_in"].Value<int>()) };

                    return headerValue;
                }
            }
            else
            {
                if (!Tokens.ContainsKey(key) || (Tokens[key].Expiration.AddMinutes(1) < DateTime.Now))
                {
                    return this.GetOAuth2Header(authSettings, overrideUsername, overridePassword, true);
                }

                return Tokens[key].TokenHeaderValue;
            }
        }

        /// <summary>
        /// Static, so the token cache is shared by every api source in the process, kept apart only
        /// by the key built from instance name and credentials.
        /// </summary>
        private static readonly Dictionary<string, TokenInfo> Tokens = new Dictionary<string, TokenInfo>();

        /// <summary>
        /// A cached Authorization header value with its absolute expiry in local time.
        /// </summary>
        private class TokenInfo
        {
            public string TokenHeaderValue { get; set; }
            public DateTime Expiration { get; set; }
        }
    }
}
