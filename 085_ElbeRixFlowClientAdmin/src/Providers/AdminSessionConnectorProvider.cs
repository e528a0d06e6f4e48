/*
 * Keeps an in-memory map of connector configurations loaded from the admin session and hands out
 * connector and connector-UI instances built from it. ReloadConnectors fills the map, clears the
 * connector cache and issues a new TempRevisionId, so lookups find nothing until it has run. A
 * lookup by instance name tries the map key first and then falls back to a match on Name. Entries
 * with a ConnectorId go to the connector-service path, and the rest go to the local factory or to
 * the generic API connector, with locally created connectors cached by name. Task configuration
 * UIs of service-hosted connectors are downloaded into private storage once per version and later
 * rebuilt from a JSON cache file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.ConnectorService;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Framework.Util;
using System.Collections.ObjectModel;
using ElbeRix.Framework;
using ElbeRix.Cryptography;

namespace ElbeRix.Flow.Client.Admin.Providers
{
    public class AdminSessionConnectorProvider : ConnectorProviderBase, IConnectorProvider
    {
        private readonly WorkflowAdminSession workflowAdminSession;
        /// <summary>
        /// Keyed by ConnectorId.ToString() when the entry has an id and by Name otherwise.
        /// ReloadConnectors replaces the whole dictionary rather than editing it.
        /// </summary>
        private Dictionary<string, SharedDesignerConnector> connectors = new Dictionary<string, SharedDesignerConnector>();
        private IReadOnlyList<SharedCustomProperty> customProperties = new List<SharedCustomProperty>();
        /// <summary>
        /// Default executable name for downloaded task UIs. GetConnectorUIByIdOrNull overwrites it
        /// with the server-reported file name for connectors without a stable version, and that
        /// value stays for later calls on this instance.
        /// </summary>
        private string connectorServiceTaskUiExeName = "Elberix.Connector.UI.TaskConfiguration.exe";
        /// <summary>
        /// Holds locally created connectors keyed by Name. ReloadConnectors empties it so cached
        /// instances are dropped along with the configuration they were built from.
        /// </summary>
        private readonly IDictionary<string, IFlowConnector> _cached = new Dictionary<string, IFlowConnector>();

        /// <summary>
        /// A new Guid is set at construction and again on every ReloadConnectors, so its value
        /// changes each time the connector set is reloaded.
        /// </summary>
        public Guid TempRevisionId { get; private set; } = Guid.NewGuid();

        public AdminSessionConnectorProvider(WorkflowAdminSession workflowAdminSession)
        {
            this.workflowAdminSession = workflowAdminSession;
        }

        public IEnumerable<SharedDesignerConnector> Configurations => connectors.Values;

        /// <summary>
        /// Yields only the names of connectors whose connector and UI types the factory reports it
        /// can create.
        /// </summary>
        public IEnumerable<string> InstanceNames => connectors.Values.Where(
            c => ConnectorFactory.CanCreateConnectorAndUI(
                c.AssemblyName,
                c.Type,
                c.UiAssemblyName,
                c.UiType,
                c.ConnectorService)).Select(c => c.Name);

        public IReadOnlyList<SharedCustomProperty> CustomProperties => customProperties;

        /// <summary>
        /// Looks up the entry by the id string key and returns null when it is unknown. Each call
        /// builds a new, uncached ConnectorServiceConnector, initialized with a read-only view of
        /// the stored configuration, the name and the id.
        /// </summary>
        public IFlowConnector GetConnectorByIdOrNull(Guid connectorId)
        {
            if (!connectors.TryGetValue(connectorId.ToString(), out var connectorInfo))
                return null;

            var flowConnector = new ConnectorServiceConnector()
            {
                RequiresAuthentication = connectorInfo.RequiresAuthentication,
            };
            var storage = new FlowConnectorPrivateStorage(flowConnector);
            var configuration = new ReadOnlyDictionary<string, string>(connectorInfo.Configuration);
            flowConnector.Initialize(configuration, storage, connectorInfo.Name, connectorInfo.ConnectorId);
            return flowConnector;
        }

        /// <summary>
        /// Always returns an empty sequence.
        /// </summary>
        public IEnumerable<SharedApplicationPackageDesignerConnector> ApplicationPackageConnectorConfigurations => new List<SharedApplicationPackageDesignerConnector>().AsEnumerable();

        /// <summary>
        /// An id-keyed entry can also be found by its Name: for example, an entry keyed by its Guid
        /// string with Name "Mail" is reached through the fallback when "Mail" is passed. Entries
        /// that have a ConnectorId are delegated uncached to GetConnectorByIdOrNull. All other
        /// entries come from the cache or are created and then cached under their Name.
        /// </summary>
        public override IFlowConnector GetConnectorByInstanceNameOrNull(string connectorInstanceName)
        {
            if (string.IsNullOrEmpty(connectorInstanceName) ||
                !connectors.TryGetValue(connectorInstanceName, out var connectorInfo))
            {
                // A null or empty name also lands here; a null name matches entries whose Name is
                // null.
                connectorInfo = connectors.Values.FirstOrDefault(c => c.Name == connectorInstanceName);
                if (connectorInfo is null)
                    return null;
            }
            if (connectorInfo.ConnectorId != null) return this.GetConnectorByIdOrNull(connectorInfo.ConnectorId.Value);
            if (!string.IsNullOrEmpty(connectorInfo.Name) && _cached.TryGetValue(connectorInfo.Name, out var cachedConnector))
            {
                return cachedConnector;
            }

            try
            {
                // API connector UI on an assembly outside the elberix.flow prefix
                // (case-insensitive) is served by the generic API connector instead of the
                // factory.
                if (connectorInfo.UiType == "ElbeRix.Flow.ApiConnector.UI.ApiConnectorUI" && connectorInfo.UiAssemblyName == "ElbeRix.Flow.ApiConnector.UI" && !connectorInfo.AssemblyName.StartsWith("elberix.flow", StringComparison.OrdinalIgnoreCase))
                {
                    IFlowConnector connector = CreateGenericApiConnector(connectorInfo);
                    this._cached[connectorInfo.Name] = connector;
                    return connector;
                }

                // Creates the connector from its assembly and type names. It is initialized with
                // the configuration that ReloadConnectors may have processed, plus storage bound
                // to the new instance.
                var flowConnector = ConnectorFactory.CreateConnector(connectorInfo.AssemblyName, connectorInfo.Type);
                flowConnector.Initialize(new ReadOnlyDictionary<string, string>(connectorInfo.Configuration), new FlowConnectorPrivateStorage(flowConnector), connectorInfo.Name, connectorInfo.ConnectorId);
                this._cached[connectorInfo.Name] = flowConnector;
                return flowConnector;
            }
            catch (Exception)
            {
                if (connectorInfo.UiType == "ElbeRix.Flow.ApiConnector.UI.ApiConnectorUI" && connectorInfo.UiAssemblyName == "ElbeRix.Flow.ApiConnector.UI")
                {
                    try
                    {
                        // This is a hack. Project type is stored on the UI, yet we have no way to get it via the ConnectorProviderBase.
                        IFlowConnector connector = CreateGenericApiConnector(connectorInfo);
                        this._cached[connectorInfo.Name] = connector;
                        return connector;
                    }
                    catch
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Creates the generic API connector at run time from its assembly and type names. Its
        /// private storage is keyed by the connector Type rather than by the instance. Its name is
        /// Type and Name joined by a separator character, and it gets no connector id. Returns null
        /// when the created object is not an IFlowConnector.
        /// </summary>
        private static IFlowConnector CreateGenericApiConnector(SharedDesignerConnector connectorInfo)
        {
            var objectHandle = Activator.CreateInstance("ElbeRix.Flow.ApiConnector", "ElbeRix.Flow.ApiConnector.GenericApiConnector");
            var connector = objectHandle.Unwrap() as IFlowConnector;
            if (connector != null)
            {
                connector.Initialize(new ReadOnlyDictionary<string, string>(connectorInfo.Configuration), new FlowConnectorPrivateStorage(connectorInfo.Type), $"{connectorInfo.Type}␝{connectorInfo.Name}", null);
                return connector;
            }

            return null;
        }

        /// <summary>
        /// Reloads the connectors on a thread-pool thread without license filtering. It then tries
        /// to create each connector that has no ConnectorService. The assembly name of each one
        /// that returns null or throws is reported, once per failing connector, and empty names are
        /// dropped.
        /// </summary>
        public Task<string[]> GetMissingConnectorsAsync()
        {
            return Task.Run(async () =>
            {
                await ReloadConnectors(silent: true, checkLicense: false);
                var list = new List<string>();
                foreach (var connectorInfo in connectors.Values.Where(c =>
                    c.ConnectorService == null))
                {
                    try
                    {
                        if (GetConnectorByInstanceNameOrNull(connectorInfo.Name) is null)
                            list.Add(connectorInfo.AssemblyName);
                    }
                    catch (Exception)
                    {
                        list.Add(connectorInfo.AssemblyName);
                    }
                }

                return list.Where(m => !string.IsNullOrEmpty(m)).ToArray();
            });
        }

        /// <summary>
        /// Throwing variant of GetConnectorUIByInstanceNameOrNull for callers that require a UI.
        /// </summary>
        public IFlowConnectorUI GetConnectorUIByInstanceName(string connectorInstanceName)
        {
            var ui = GetConnectorUIByInstanceNameOrNull(connectorInstanceName);
            if (ui != null)
                return ui;
            throw new ProgrammerSanityException($"Cannot create connector UI for {connectorInstanceName}.");
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it downloads or reuses the UI files in a
        /// version-named folder of storage keyed by the connector service. It then wraps them in a
        /// ConnectorServiceUI whose callback relays operation metadata requests to the admin
        /// session.
        /// </summary>
        public IFlowConnectorUI GetConnectorUIByIdOrNull(Guid id)
        {
            if (!connectors.TryGetValue(id.ToString(), out var connectorInfo))
                return null;

            var storage = new FlowConnectorPrivateStorage(connectorInfo.ConnectorService.ToString());
            SharedConnectorTaskUI taskUi = null;
            var settingsCacheFile = "SharedConnectorTaskUiCache.json";
            // With no version, or a version containing "-preview", the server is asked first (with
            // the true flag) for the UI details. The call blocks for up to 32 seconds and then
            // throws TimeoutException. The reported version is written back onto connectorInfo,
            // which changes the folder name used below.
            if (string.IsNullOrWhiteSpace(connectorInfo.Version) || connectorInfo.Version.Contains("-preview"))
            {
                var t = Task.Run(async () =>
                {
                    taskUi = await this.workflowAdminSession.GetConnectorTaskConfigurationUI(connectorInfo.ConnectorId.Value, true);
                });
                t.ConfigureAwait(false);
                if (!t.Wait(TimeSpan.FromSeconds(32)))
                throw new TimeoutException("Timed out waiting for the connector UI to load.");
                connectorServiceTaskUiExeName = taskUi.FileName;
                connectorInfo.Version = taskUi?.Version;
            }

            // For example, Version "2.1.0" gives the folder "TaskConfigUI_2.1.0", so each version
            // keeps its own set of files.
            var path = $"TaskConfigUI_{connectorInfo.Version}";
            storage.WhileInPath(path, () =>
            {
                // The files are reused only when both the executable and the cache file exist. If
                // either is missing, the full download runs again.
                if (!storage.Exists(connectorServiceTaskUiExeName) || !storage.Exists(settingsCacheFile))
                {
                    if (!Task.Run(async () =>
                    {
                        taskUi = await this.workflowAdminSession.GetConnectorTaskConfigurationUI(connectorInfo.ConnectorId.Value, false);
                        if (!string.IsNullOrWhiteSpace(connectorInfo.Version))
                        {
                            taskUi.Version = connectorInfo.Version;
                        }
                    }).Wait(TimeSpan.FromSeconds(32)))
                    {
                        throw new Exception("Failed to load UI for connector");
                    }
                    try
                    {
                        // Empties the folder before writing so files from an earlier download are
                        // not mixed in. A failure to delete is ignored.
                        storage.DeleteAllFiles();
                    }
                    catch { }
                    // A compressed payload is written to a randomly named temporary file,
                    // extracted into the same folder and then deleted. An uncompressed payload is
                    // written directly as the executable.
                    if (taskUi.IsCompressed)
                    {
                        var tempName = Guid.NewGuid().ToString("N");
                        using (var zipStream = storage.OpenWrite(tempName))
                        {
                            zipStream.Write(taskUi.Assembly, 0, taskUi.Assembly.Length);
                        }
                        var zipPath = storage.GetAbsolutPath(tempName);
                        ZipFile.ExtractToDirectory(zipPath, Path.GetDirectoryName(zipPath));
                        storage.Delete(tempName);
                    }
                    else
                    {
                        using (var stream = storage.OpenWrite(connectorServiceTaskUiExeName))
                        {
                            stream.Write(taskUi.Assembly, 0, taskUi.Assembly.Length);
                        }
                    }

                    // Additional files are written only when a file of that name is not already
                    // present.
                    foreach (var item in taskUi.AdditionalFiles)
                    {
                        if (!storage.Exists(item.FileName))
                        {
                            using (var stream = storage.OpenWrite(item.FileName))
                            {
                                stream.Write(item.Assembly, 0, item.Assembly.Length);
                            }
                        }
                    }
                    // The cache file is written last. If a download stops part way, no cache file
                    // exists, and the next call downloads again.
                    if (storage.Exists(settingsCacheFile))
                    {
                        storage.Delete(settingsCacheFile);
                    }
                    using (var stream = storage.OpenWrite(settingsCacheFile))
                    using (var writer = new StreamWriter(stream))
                    {
                        Newtonsoft.Json.JsonSerializer.Create().Serialize(writer, SharedConnectorUiCache.FromSharedConnectorTaskUI(taskUi));
                        writer.Flush();
                    }
                }
                else
                {
                    // Reuse path: rebuilds taskUi from the cached JSON. The version from
                    // connectorInfo, when present, replaces the cached one.
                    using (var stream = storage.OpenRead(settingsCacheFile))
                    {
                        var settings = Newtonsoft.Json.JsonSerializer.Create().Deserialize<SharedConnectorUiCache>(new Newtonsoft.Json.JsonTextReader(new StreamReader(stream)));
                        taskUi = settings.ToSharedConnectorTaskUI();
                        if (!string.IsNullOrWhiteSpace(connectorInfo.Version))
                        {
                            taskUi.Version = connectorInfo.Version;
                        }
                    }
                }
            });

            // The callback encrypts the message with the shared secret and sends it with the
            // operation guid and connector id. It decrypts the reply with the same secret, and the
            // caller's thread blocks until the reply arrives.
            return new ConnectorServiceUI(taskUi, connectorInfo.ConnectorService.Value, (s, guid ) => Task.Run(async () => { 
                var encryptedMessage = Crypto.EncryptStringAES(s, Crypto.GetSharedSecret(Crypto.SharedSecret.NCADM));
                return Crypto.DecryptStringAES(await this.workflowAdminSession.GetConnectorServiceOperationMetadata(guid,connectorInfo.ConnectorId.Value, encryptedMessage), Crypto.GetSharedSecret(Crypto.SharedSecret.NCADM));
            }).GetAwaiter().GetResult());
        }

        /// <summary>
        /// A direct key hit always goes to the factory UI, even for an id-keyed entry that has a
        /// ConnectorId. Only entries found through the Name fallback that carry an id are routed to
        /// GetConnectorUIByIdOrNull.
        /// </summary>
        public IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string connectorInstanceName)
        {
            if (string.IsNullOrEmpty(connectorInstanceName) ||
                !connectors.TryGetValue(connectorInstanceName, out var connectorInfo))
            {
                connectorInfo = connectors.Values.FirstOrDefault(c => c.Name == connectorInstanceName);
                if (connectorInfo is not null)
                {
                    if (connectorInfo.ConnectorId is not null)
                    {
                        return GetConnectorUIByIdOrNull(connectorInfo.ConnectorId.Value);
                    }
                }
            }
            if (connectorInfo is null)
                return null;
            return ConnectorFactory.CreateConnectorUI(connectorInfo.UiAssemblyName, connectorInfo.UiType);
        }

        /// <summary>
        /// Uses the same key-then-name lookup as the connector methods, but throws
        /// ProgrammerSanityException instead of returning null when nothing matches.
        /// </summary>
        public string GetConnectorSpeciesByInstanceName(string connectorInstanceName)
        {
            if (string.IsNullOrEmpty(connectorInstanceName) ||
                !connectors.TryGetValue(connectorInstanceName, out var connectorInfo))
            {
                connectorInfo = connectors.Values.FirstOrDefault(c => c.Name == connectorInstanceName);
                if (connectorInfo is null)
                {
                    throw new ProgrammerSanityException($"Cannot find species of connector {connectorInstanceName}.");
                }
            }

            return connectorInfo.Species;
        }

        public string GetConnectorSpeciesById(Guid id)
        {
            if (connectors.TryGetValue(id.ToString(), out var connectorInfo))
                return connectorInfo.Species;
            throw new ProgrammerSanityException($"Cannot find species of connector with id: '{id}'.");
        }

        /// <summary>
        /// A null result is replaced with an empty list, so CustomProperties is not left null by a
        /// reload.
        /// </summary>
        public async Task ReloadCustomProperties(bool silent)
        {
            var customProperties = await workflowAdminSession.GetCustomProperties(silent);
            this.customProperties = customProperties ?? new List<SharedCustomProperty>();
        }

        public async Task ReloadConnectors(bool silent, bool checkLicense)
        {
            // Connectors and species are requested at the same time, and the method waits for both
            // before reading either result.
            var designerConnectorsTask = workflowAdminSession.GetConnectors();
            var speciesTask = workflowAdminSession.GetConnectorSpecies();

            await Task.WhenAll(designerConnectorsTask, speciesTask);

            var designerConnectors = designerConnectorsTask.Result;
            var species = speciesTask.Result;

            // With checkLicense, a connector is kept only when some species entry with the same
            // Species is licensed and has a null ErrorMessage.
            var availableConnectors = checkLicense ? designerConnectors.Where(x => species.Any(y => y.Species == x.Species && y.IsLicensed && y.ErrorMessage == null)).ToList() : designerConnectors.ToList();
            // ToDictionary throws when two entries produce the same key, for example two
            // connectors without an id that share a Name.
            this.connectors = availableConnectors.ToDictionary(c => c.ConnectorId == null ? c.Name : c.ConnectorId.ToString());

            this.TempRevisionId = Guid.NewGuid();
            this._cached.Clear();

            // For each local connector the factory can build, a new instance and the stored
            // configuration are passed with DecryptConnectorPasswordOrNull to
            // ProcessConfiguration. The result replaces the stored configuration, so later
            // Initialize calls receive the processed values.
            foreach (var configuration in this.connectors.Values.Where(
                x => x.ConnectorId == null
                    && x.AssemblyName != null
                    && ConnectorFactory.CanCreateConnectorAndUI(x)
                    && (!checkLicense || species.Any(y => y.Species == x.Species && y.IsLicensed && y.ErrorMessage == null))))
            {
                var localConnector = ConnectorFactory.CreateConnector(configuration.AssemblyName, configuration.Type);
                configuration.Configuration = ProcessConfiguration(localConnector, configuration.Configuration, DecryptConnectorPasswordOrNull);
            }
        }
    }
}
