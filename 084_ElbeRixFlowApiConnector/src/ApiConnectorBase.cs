/*
 * Base class for flow connectors built around an API source. Initialize stores the host's storage,
 * instance name, connector id and configuration, then asks the subclass through CreateApiSource
 * for the IApiSource that later calls use. ParseTask turns a task's XML element into a
 * MethodCallTask. First it parses the operation and, for assembly-backed sources, fills in each
 * parameter's .NET Type from its stored type name. Most capability flags and UI settings are
 * virtual defaults for subclasses to override. Initialize must run before ParseTask or ApiSource,
 * because the source stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Engine.Runtime.Data;


namespace ElbeRix.Flow.ApiConnector
{
    public abstract class ApiConnectorBase : IFlowConnector
    {
        public const string CurrentNamespace = "http://elberix.se/connector/apiconnector/1.3";
        public const string MetadataServiceNamespace = "http://elberix.se/connector/apiconnector/metadata/1.0";
        public const string ConnectorCompilerServiceNamespace = "http://elberix.se/connector/apiconnector/compiler/service/1.0";
        public const string ConnectorCompilerDataNamespace = "http://elberix.se/connector/apiconnector/compiler/data/1.0";
        /// <summary>
        /// Set only by Initialize, from whatever CreateApiSource returns; read through ApiSource.
        /// </summary>
        private IApiSource api;
        /// <summary>
        /// Assigned in Initialize before CreateApiSource runs, so subclasses can already use it
        /// while building their source.
        /// </summary>
        protected IFlowConnectorPrivateStorage Storage;

        public class MethodSelectionUserInterfaceSettings
        {
            public bool ShowFilterPanel { get; set; }
            public bool ShowFilterOnLoadedPanel { get; set; }
            public bool AsyncExpanding { get; set; }
            public bool LoadNodesOnDemand { get; set; }
        }

        public abstract IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration);
        public abstract Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration);

        public static XNamespace Namespace => CurrentNamespace;
        /// <summary>
        /// Empty by default; the generic subclass derives keys from its configuration type.
        /// </summary>
        public virtual IEnumerable<ConnectorConfigurationKey> ConfigurationKeys { get { yield break; } }

        /// <summary>
        /// Removes the client_secret entry from the dictionary passed in and returns that same
        /// instance, so the caller's dictionary is changed as well.
        /// </summary>
        public virtual Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            if (configuration.ContainsKey("client_secret"))
            {
                configuration.Remove("client_secret");
            }
            return configuration;
        }

        public virtual Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }

        public IReadOnlyDictionary<string, string> Configuration { get; set; }
        public Guid? ConnectorId { get; private set; }
        public virtual bool RequiresAuthentication => false;
        public virtual bool ValidateMethodInputInDesignTime => false;
        public virtual bool SupportsOutputConfiguration => false;
        public virtual bool SupportsIterators => false;

        /// <summary>
        /// Every field is assigned before CreateApiSource is called, so an override can read
        /// Configuration, Storage, InstanceName and ConnectorId while building the source.
        /// </summary>
        public void Initialize(
            IReadOnlyDictionary<string, string> configuration,
            IFlowConnectorPrivateStorage storage,
            string instanceName,
            Guid? connectorId)
        {
            Storage = storage;
            InstanceName = instanceName;
            ConnectorId = connectorId;
            Configuration = configuration;

            api = CreateApiSource(configuration);
        }

        public string InstanceName { get; private set; }

        public IApiSource ApiSource => api;

        public virtual IFlowConnectorTask ParseTask(XElement element)
        {
            // The metadata service is handed over as a callback rather than a value; it yields
            // null when the source does not implement IApiSourceExtended.
            var methodCallConfiguration = MethodCallTaskConfiguration.Parse(element,
              () => (api as IApiSourceExtended)?.MetadataService);
            // Fills in .NET types on the parsed description before the task is built, so the task
            // receives parameters whose types are already resolved.
            ResolveParameterTypes(methodCallConfiguration.OperationDescription);

            return new MethodCallTask(methodCallConfiguration.OperationDescription, ApiSource, methodCallConfiguration.Iterator);
        }

        public bool HasCachableTasks => false;

        public virtual bool TestCredentials(string user, string password)
        {
            return false;
        }

        /// <summary>
        /// A new settings object is built on each read; by default only the filter panel is shown.
        /// </summary>
        public virtual MethodSelectionUserInterfaceSettings MethodSelectionUISettings => new MethodSelectionUserInterfaceSettings
        {
            ShowFilterPanel = true,
            AsyncExpanding = false,
            LoadNodesOnDemand = false,
            ShowFilterOnLoadedPanel = false
        };

        public virtual IIconService IconService => null;
        public virtual bool CacheMetadata => true;

        /// <summary>
        /// Does nothing unless the source is an AssemblyApiSource. Otherwise it gathers every input
        /// and output description, and every nested complex content at any depth, whose
        /// DotNetTypeResolved is false, then assigns each one a Type.
        /// </summary>
        private void ResolveParameterTypes(OperationDescription operationDescription)
        {
            if (!(ApiSource is AssemblyApiSource assemblyApiSource))
            {
                return;
            }

            var descriptionsToResolve = new List<MethodParameterDescription>();
            foreach (var inputParameterDescription in operationDescription.Inputs)
            {
                if (!inputParameterDescription.DotNetTypeResolved)
                {
                    descriptionsToResolve.Add(inputParameterDescription);
                }

                descriptionsToResolve.AddRange(GetAllUnresolvedDescriptions(inputParameterDescription));
            }

            foreach (var outputParamterDescription in operationDescription.Outputs)
            {
                if (!outputParamterDescription.DotNetTypeResolved)
                {
                    descriptionsToResolve.Add(outputParamterDescription);
                }

                descriptionsToResolve.AddRange(GetAllUnresolvedDescriptions(outputParamterDescription));
            }

            if (!descriptionsToResolve.Any())
            {
                return;
            }

            foreach (var descriptionToResolve in descriptionsToResolve)
            {
                // For an assembly-qualified name, the assembly part is always mapped to the
                // connector's own assembly, and the type is looked up there. For a bare name such
                // as "System.String" no assembly is given, so the fallback Type.GetType is used. A
                // failed lookup leaves DotNetType null instead of throwing.
                descriptionToResolve.DotNetType = Type.GetType(descriptionToResolve.DotNetTypeName, aName => (ApiSource as AssemblyApiSource)?.Assembly, (assem, name, ignore) => assem == null ? Type.GetType(name, false, ignore) : assem.GetType(name, false, ignore));
            }
        }

        /// <summary>
        /// A fresh visited set is made for each top-level parameter and passed down the recursion.
        /// A description reachable from two different top-level parameters can therefore be
        /// collected twice, which only resolves its type twice.
        /// </summary>
        private static List<MethodParameterDescription> GetAllUnresolvedDescriptions(
            MethodParameterDescription methodParameterDescription, HashSet<MethodParameterDescription> visited = null)
        {
            var result = new List<MethodParameterDescription>();
            visited = visited ?? new HashSet<MethodParameterDescription>();

            foreach (var complexContent in methodParameterDescription.ComplexContents)
            {
                // A self-referencing type shares its descriptions, so each one is walked once.
                if (!visited.Add(complexContent))
                {
                    continue;
                }

                if (!complexContent.DotNetTypeResolved)
                {
                    result.Add(complexContent);
                }

                // Descends whenever the child has nested contents, so unresolved descriptions
                // at any depth are collected.
                if (complexContent.ComplexContents.Any())
                {
                    result.AddRange(GetAllUnresolvedDescriptions(complexContent, visited));
                }
            }

            return result;
        }
    }
}
