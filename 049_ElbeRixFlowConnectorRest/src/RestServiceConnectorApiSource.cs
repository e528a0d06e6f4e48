/*
 * Runs the operations of a REST connector instance by loading a generated assembly and delegating
 * to an AssemblyApiSource over it. On first use, InitializeAssemblyApiSource registers the
 * configuration, storage and serializer in the shared Unity container. It then either generates
 * and installs a newer assembly version or reuses the installed one, loads it and wires an
 * AssemblyResolve handler. Each Execute merges the configured API keys into the caller's
 * authorizations, registers that list in the container, re-attaches the resolve handler, delegates
 * the call and detaches the handler again. If generation fails, a not-loaded placeholder source is
 * used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.Rest.CodeGen;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using Microsoft.Practices.Unity;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Connector.Rest
{
    public class RestServiceConnectorApiSource : IApiSourceExtended
    {
        /// <summary>
        /// One serializer shared by all instances and registered as the ISerializer singleton in
        /// each container.
        /// </summary>
        private static readonly Framework.Json.JsonDotNetSerializer Serializer =
            new Framework.Json.JsonDotNetSerializer();

        #region Fields

        private readonly IFlowConnectorPrivateStorage storage;

        private readonly string instanceName;
        /// <summary>
        /// Null until InitializeAssemblyApiSource runs from Execute or MetadataService. After that
        /// it holds either the loaded source or a not-loaded placeholder.
        /// </summary>
        private AssemblyApiSource assemblyApiSource;

        private readonly RestConnector connector;
        private readonly RestConnectorConfiguration connectorConfiguration;
        private readonly IUnityContainer container;
        #endregion
        #region Construction

        public RestServiceConnectorApiSource(
             IUnityContainer container,
            RestConnector connector,
            RestConnectorConfiguration configuration,
                        IFlowConnectorPrivateStorage storage,
            string instanceName
        )
        {
            this.container = container;
            this.connector = connector;
            this.storage = storage;
            this.instanceName = instanceName;
            connectorConfiguration = configuration;
        }
        #endregion
        #region Overridden methods

        /// <inheritdoc/>
        public Trinket Execute(
            OperationDescription operation,
            string username,
            string password,
            IEnumerable<ITaskAuthorization> taskAuthorization,
            ITrinketSpace trinkets,
            ITreasurer treasurer,
            IPackingKit packingKit,
            ITableTrinketFactory tableTrinketFactory)
        {
            // Copied into a list so configured keys can be added without changing the caller's
            // sequence.
            List<ITaskAuthorization> _taskAuthorization = taskAuthorization.ToList();
            if (connectorConfiguration.AuthenticationConfiguration.ApiKeys != null && connectorConfiguration.AuthenticationConfiguration.ApiKeys.Any())
            {
                foreach (var authorization in connectorConfiguration.AuthenticationConfiguration.ApiKeys)
                {
                    // An authorization the caller already passed wins by Name. With a caller key
                    // named "k" and a configured key "k", only the caller's key is used.
                    if (_taskAuthorization.OfType<ApiKeyAuthorization>().FirstOrDefault(apikey => apikey.Name == authorization.Name) == null)
                    {
                        // A configured key is added, and a null ApiKeyName is replaced by its
                        // Name.
                        _taskAuthorization.Add(
                            new ApiKeyAuthorization()
                            {
                                Name = authorization.Name,
                                ApiKeyName = authorization.ApiKeyName ?? authorization.Name,
                                Value = authorization.Value
                            }
                        );
                    }
                }
            }
            // Each call registers its own merged list in the container, replacing the one from the
            // previous call.
            container.RegisterInstance(_taskAuthorization.AsEnumerable());
            
            if (assemblyApiSource == null)
            {
                InitializeAssemblyApiSource();
            }
            // Null when generation failed. Otherwise it puts back the resolve handler that the
            // previous call removed.
            _attach?.Invoke();
            try
            {
                return assemblyApiSource.Execute(
                    operation, username, password,
                    _taskAuthorization, trinkets, treasurer, packingKit, tableTrinketFactory
                );
            }
            finally
            {
                // Detaches the assembly-resolve handler after each call; the next call
                // re-attaches it before executing.
                _cleanup?.Invoke();
            }
        }

        private void InitializeAssemblyApiSource()
        {
            // The configuration is registered after InstanceName is set, so anything that resolves
            // it sees the name.
            connectorConfiguration.InstanceName = instanceName;
            container.RegisterInstance(connectorConfiguration);
            container.RegisterInstance(typeof(IFlowConnectorPrivateStorage), storage,
                new ContainerControlledLifetimeManager());
            container.RegisterInstance(typeof(ISerializer), Serializer,
                new ContainerControlledLifetimeManager());
            string generatedConnectorAssemblyName = "";

            Version configurationVersion = new Version(connectorConfiguration.Version);
            Version currentVersion = connector.GetCurrentVersionOfConnectorOrNull(storage, instanceName);
            if (currentVersion == null || configurationVersion > currentVersion)
            {
                currentVersion = connector.GetNextVersionOfConnector(storage, instanceName);
                if (configurationVersion > currentVersion)
                {
                    currentVersion = configurationVersion;
                }
                try
                {
                    // The local client is only passed to the project decoder; generation itself
                    // runs on a separate ConnectorGeneratorService instance.
                    var client = new LocalClient<IConnectorGeneratorService>(new ConnectorGeneratorService());
                    var generatorService = new ConnectorGeneratorService();
                    //generate/install the new connector assembly
                    generatedConnectorAssemblyName = generatorService.GenerateAndInstallRestConnector(
                        new RestServiceConnectorGeneratorRequest()
                        {
                            ConnectorName = instanceName,
                            ConnectorTypeName = connector.ToString(),
                            TargetVersion = currentVersion,
                            Project = RestConnectorGenerator.GetCompilationProject(Configuration.ConnectorProject.FromBase64String(connectorConfiguration.ConnectorProjectBasis, client))
                        }).PathToGeneratedConnectorAssembly;
                }
                catch
                {
                    // Any failure during generation leaves a not-loaded placeholder and returns
                    // before the resolve handler or the attach and cleanup actions are set.
                    assemblyApiSource = new WebServiceConnectorNotLoadedApiSource();
                    return;
                }
            }
            else //use existing
            {
                // Reuses the installed assembly, whose file name is the versioned connector
                // assembly name plus ".dll".
                generatedConnectorAssemblyName =
                    CSharpCompiler.GetAssemblyName(connector.GetAssemblyName(instanceName), currentVersion).Name + ".dll";
            }

            //find the registered api and IFlowConnector implementation
            //first load the connector assembly
            AssemblyName name = new AssemblyName { CodeBase = storage.GetAbsolutPath(generatedConnectorAssemblyName) };
            // Loads by CodeBase from the absolute path that the instance's private storage gives
            // for that file name.
            var assembly = System.Reflection.Assembly.Load(name);

            // Answers only a request for this exact full name, so other assembly lookups return
            // null from this handler.
            System.Reflection.Assembly AssemblyResolveDelegate(object sender, ResolveEventArgs args)
            {
                if (args.Name != assembly.FullName)
                {
                    return null;
                }
                else
                {
                    return assembly;
                }
            }

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveDelegate;
            _cleanup = () => AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolveDelegate;
            // Removing before adding keeps the handler registered only once, even if cleanup did
            // not run.
            _attach = () =>
            {
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolveDelegate;
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveDelegate;
            };

            //then generate an api source based upon that assembly
            var newApiSource = new AssemblyApiSource(assembly)
            {
                MethodSelectionPredicate = AssemblyApiSource.MethodSelectionPredicates.ApiMethodSelectionPredicate
            };
            // With global parameters, the generated type gets the shared IRestApi plus a
            // name-to-value dictionary; otherwise it gets the IRestApi alone. ToDictionary throws
            // if two parameters share a Name.
            if (connectorConfiguration.GlobalParameterConfiguration != null
                && connectorConfiguration.GlobalParameterConfiguration.GlobalParameters != null
                && connectorConfiguration.GlobalParameterConfiguration.GlobalParameters.Any())
            {
                Dictionary<string, string> globalParametersDictionary = connectorConfiguration.GlobalParameterConfiguration.GlobalParameters.ToDictionary(
                    globalParameterConfiguration => globalParameterConfiguration.Name,
                    globalParameterConfiguration => globalParameterConfiguration.Value);
                newApiSource.CtorArguments = new object[] { container.Resolve<IRestApi>(), globalParametersDictionary };
            }
            else
            {
                newApiSource.CtorArguments = new object[] { container.Resolve<IRestApi>() };
            }
            assemblyApiSource = newApiSource;
        }

        public IApiConnectorMetadataService MetadataService
        {
            get
            {
                // Before the first Execute, an empty authorization list is registered, as Execute
                // does with its merged list, and then the source is initialized.
                if (assemblyApiSource == null)
                {
                    List<ITaskAuthorization> taskAuthorizations = new List<ITaskAuthorization>();
                    container.RegisterInstance(
                        typeof(IEnumerable<ITaskAuthorization>),
                        taskAuthorizations
                    );
                    InitializeAssemblyApiSource();
                }
                return assemblyApiSource.MetadataService;

            }
        }
        #endregion

        #region Public methods

        #endregion

        #region Non-Public methods
        #endregion
        /// <summary>
        /// Set by InitializeAssemblyApiSource once an assembly is loaded. Both stay null when
        /// generation fails or nothing has been initialized yet.
        /// </summary>
        Action _cleanup;
        Action _attach;
    }
}
