/*
 * Serves connector instances, connector UIs and custom properties for one application package, all
 * drawn from an in-memory list that starts empty and is filled only by ReloadConnectors.
 * ReloadConnectors fetches the server's connectors, the species licensing data and the package's
 * connector mappings in parallel. It then makes one designer entry for each pairing of a server
 * connector with a package mapping of the same name, applies an optional license filter, and
 * decrypts the encrypted settings of entries that have no ConnectorId. The lookups search that
 * list by id or by instance name. Entries that have a ConnectorId and a species other than
 * "database" are served by a remote API connector type loaded by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin.Interfaces;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Admin.Providers
{
    public class ApplicationPackageSessionConnectorProvider : ConnectorProviderBase, IConnectorProvider
    {
        #region Variables

        /// <summary>
        /// Replaced as a whole on each successful ReloadConnectors, so callers holding the old
        /// enumerable keep reading the old list.
        /// </summary>
        private List<SharedApplicationPackageDesignerConnector> connectors =
            new List<SharedApplicationPackageDesignerConnector>();

        /// <summary>
        /// Replaced by ReloadCustomProperties and never null, because a missing server value falls
        /// back to an empty list.
        /// </summary>
        private List<SharedCustomProperty> customProperties = new List<SharedCustomProperty>();

        #endregion

        public ApplicationPackageSessionConnectorProvider(
            IApplicationPackageConfigurationSession applicationPackageSession, Guid applicationPackageId)
        {
            this.ApplicationPackageSession = applicationPackageSession;
            this.ApplicationPackageId = applicationPackageId;
        }

        public IApplicationPackageConfigurationSession ApplicationPackageSession { get; set; }

        public Guid ApplicationPackageId { get; set; }

        /// <summary>
        /// Only entries whose connector and UI types ConnectorFactory can create, while
        /// Configurations returns every entry.
        /// </summary>
        public IEnumerable<SharedApplicationPackageDesignerConnector> ApplicationPackageConnectorConfigurations =>
            this.connectors.Where(c => ConnectorFactory.CanCreateConnectorAndUI(c.AssemblyName, c.Type, c.UiAssemblyName, c.UiType, c.ConnectorService));

        /// <summary>
        /// A fresh Guid on every read, so two reads never return the same value.
        /// </summary>
        public Guid TempRevisionId => Guid.NewGuid();

        #region Connectors

        public IEnumerable<SharedDesignerConnector> Configurations => this.connectors;

        /// <summary>
        /// Yields the package-side instance name, which is null for an entry without an
        /// ApplicationPackageConnector.
        /// </summary>
        public IEnumerable<string> InstanceNames =>
            this.connectors.Where(c => ConnectorFactory.CanCreateConnectorAndUI(c.AssemblyName, c.Type, c.UiAssemblyName, c.UiType, c.ConnectorService))
                .Select(c => c.ApplicationPackageConnector?.NewConnectorName);

        public IReadOnlyList<SharedCustomProperty> CustomProperties => this.customProperties;

        /// <summary>
        /// The first entry with this id decides the result. "database" species are built through
        /// ConnectorFactory, with any failure turned into null. Every other species gets the remote
        /// API connector, and failures on that path propagate.
        /// </summary>
        public IFlowConnector GetConnectorByIdOrNull(Guid connectorId)
        {
            var connectorConfiguration = this.connectors.FirstOrDefault(c => c.ConnectorId == connectorId);

            if (connectorConfiguration == null)
                return null;

            if (connectorConfiguration.Species == "database")
            {
                try
                {
                    var connector = ConnectorFactory.CreateConnector(connectorConfiguration.AssemblyName,
                        connectorConfiguration.Type);
                    // The connector receives a read-only view of the entry's configuration, its
                    // own private storage, the display name and the id.
                    connector.Initialize(new ReadOnlyDictionary<string, string>(connectorConfiguration.Configuration),
                        new FlowConnectorPrivateStorage(connector), connectorConfiguration.Name, connectorConfiguration.ConnectorId);
                    return connector;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // Ignores the entry's AssemblyName and Type. The remote API connector is loaded by
            // fixed assembly and type names and configured from the entry's settings.
            var apiConnector = (IFlowConnector) Activator.CreateInstance("ElbeRix.Flow.ApiConnector", "ElbeRix.Flow.ApiConnector.RemoteApiConnector").Unwrap();
            apiConnector.Initialize(new ReadOnlyDictionary<string, string>(connectorConfiguration.Configuration), new FlowConnectorPrivateStorage(apiConnector), connectorConfiguration.Name, connectorConfiguration.ConnectorId);

            return apiConnector;
        }

        public override IFlowConnector GetConnectorByInstanceNameOrNull(string connectorInstanceName)
        {
            // Matches on the entry's own NewConnectorName, and the first match wins.
            // ReloadConnectors sets this name to the same value as
            // ApplicationPackageConnector.NewConnectorName.
            var connectorConfiguration = this.connectors.FirstOrDefault(c => c.NewConnectorName == connectorInstanceName);

            if (connectorConfiguration == null)
                return null;

            // Package instances mapped to one server connector share its ConnectorId, so all of
            // them resolve through the first entry carrying that id.
            if (connectorConfiguration.ConnectorId != null)
                return this.GetConnectorByIdOrNull(connectorConfiguration.ConnectorId.Value);
            else
            {
                // Entries without an id are built locally from their assembly and type. Their
                // configuration already holds the decrypted values from ReloadConnectors, and
                // factory exceptions propagate.
                var connector = ConnectorFactory.CreateConnector(connectorConfiguration.AssemblyName, connectorConfiguration.Type);
                connector.Initialize(new ReadOnlyDictionary<string, string>(connectorConfiguration.Configuration), new FlowConnectorPrivateStorage(connector), connectorConfiguration.Name, connectorConfiguration.ConnectorId);
                return connector;
            }
        }

        /// <summary>
        /// Reloads the connectors without a license check and then the custom properties, and only
        /// after that probes each entry. The result holds one assembly name per failing entry, so
        /// several instances of one assembly can repeat its name.
        /// </summary>
        public async Task<string[]> GetMissingConnectorsAsync()
        {
            try
            {
                await this.ReloadConnectors(true, false);
                await this.ReloadCustomProperties(true);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            var missingConnectors = new List<string>();
            // Only entries without a ConnectorService are probed. The list is copied first so that
            // the loop works on a fixed snapshot.
            var listToIterate = this.connectors.Where(c => c.ConnectorService == null).ToList();

            foreach (var connectorConfiguration in listToIterate)
            {
                try
                {
                    // A null result and a thrown exception are both reported as missing.
                    var cn = this.GetConnectorByInstanceNameOrNull(connectorConfiguration?.NewConnectorName);
                    if (cn == null)
                        missingConnectors.Add(connectorConfiguration.AssemblyName);
                }
                catch (Exception)
                {
                    missingConnectors.Add(connectorConfiguration.AssemblyName);
                }
            }

            return missingConnectors.ToArray();
        }

        public ElbeRix.Flow.Connector.UI.IFlowConnectorUI GetConnectorUIByIdOrNull(Guid id)
        {
            var connectorConfiguration = this.connectors.FirstOrDefault(c => c.ConnectorId == id);

            if (connectorConfiguration == null)
                return null;

            // Looks up by the package instance name of the entry found for this id.
            return this.GetConnectorUIByInstanceNameOrNull(connectorConfiguration.ApplicationPackageConnector?.NewConnectorName);
        }

        /// <summary>
        /// Throwing counterpart of GetConnectorUIByInstanceNameOrNull. When no entry matches, it
        /// raises ProgrammerSanityException instead of returning null.
        /// </summary>
        public ElbeRix.Flow.Connector.UI.IFlowConnectorUI GetConnectorUIByInstanceName(string connectorInstanceName)
        {
            var connectorConfiguration = this.connectors.FirstOrDefault(c => c.ApplicationPackageConnector.NewConnectorName == connectorInstanceName);

            if (connectorConfiguration != null)
            {
                if (connectorConfiguration.ConnectorId != null && connectorConfiguration.Species != "database")
                {
                    // The "as" cast yields null if the loaded object does not implement
                    // IFlowConnectorUI.
                    return Activator.CreateInstance("ElbeRix.Flow.ApiConnector.UI", "ElbeRix.Flow.ApiConnector.UI.ApiConnectorUI").Unwrap() as ElbeRix.Flow.Connector.UI.IFlowConnectorUI;
                }
                else
                    return ConnectorFactory.CreateConnectorUI(connectorConfiguration.UiAssemblyName, connectorConfiguration.UiType);
            }
            else
                throw new ProgrammerSanityException("Cannot create connector UI for " + connectorInstanceName + ".");
        }

        public ElbeRix.Flow.Connector.UI.IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(
            string connectorInstanceName)
        {
            var connectorConfiguration =
                this.connectors.FirstOrDefault(c => c.ApplicationPackageConnector?.NewConnectorName == connectorInstanceName);

            if (connectorConfiguration != null)
            {
                // Uses the same rule as the connector lookup: an entry with an id and a
                // non-"database" species gets the remote API UI, and any other entry gets the UI
                // type stored on it.
                if (connectorConfiguration.ConnectorId != null && connectorConfiguration.Species != "database")
                    return Activator.CreateInstance("ElbeRix.Flow.ApiConnector.UI", "ElbeRix.Flow.ApiConnector.UI.ApiConnectorUI").Unwrap() as ElbeRix.Flow.Connector.UI.IFlowConnectorUI;
                else
                    return ConnectorFactory.CreateConnectorUI(connectorConfiguration.UiAssemblyName,
                        connectorConfiguration.UiType);
            }
            else
                return null;
        }

        /// <summary>
        /// Throws ProgrammerSanityException when no package instance carries this name.
        /// </summary>
        public string GetConnectorSpeciesByInstanceName(string connectorInstanceName)
        {
            var connectorConfiguration =  this.connectors.FirstOrDefault(c => c.ApplicationPackageConnector?.NewConnectorName == connectorInstanceName);

            if (connectorConfiguration == null)
                throw new ProgrammerSanityException("Cannot find species of connector " + connectorInstanceName + ".");

            return connectorConfiguration.Species;
        }

        public string GetConnectorSpeciesById(Guid id)
        {
            var connectorConfiguration = this.connectors.FirstOrDefault(c => c.ConnectorId == id);

            return connectorConfiguration.Species;
        }

        #endregion

        #region Application Package

        /// <summary>
        /// Reloads the custom properties of the application package.
        /// </summary>
        public async Task ReloadCustomProperties(bool silent)
        {
            var propertiesSharedApplicationPackage = await this.ApplicationPackageSession.GetApplicationPackageProperties(this.ApplicationPackageId);
            // A null response or a null property list both leave an empty list.
            this.customProperties = propertiesSharedApplicationPackage?.CustomProperties ?? new List<SharedCustomProperty>();
        }

        public async Task ReloadConnectors(bool silent, bool checkLicense)
        {
            try
            {
                // All three requests start before any await, so they run concurrently. WhenAll
                // rethrows if any of them fails, and the current list then stays unchanged.
                var serverConnectorsTask = this.ApplicationPackageSession.GetConnectors(silent);
                var connectorSpeciesTask = this.ApplicationPackageSession.GetConnectorSpecies(silent);
                var applicationPackageConnectorsTask = this.ApplicationPackageSession.GetApplicationPackageConnectors(this.ApplicationPackageId);
                await Task.WhenAll(serverConnectorsTask, connectorSpeciesTask, applicationPackageConnectorsTask);
                var serverConnectors = serverConnectorsTask.Result;
                var connectorSpecies = connectorSpeciesTask.Result;
                var applicationPackageConnectors = applicationPackageConnectorsTask.Result;

                // With no package mappings, the method returns early and keeps the previously
                // loaded list.
                if (applicationPackageConnectors == null)
                {
                    return;
                }

                // carve up connectors for each app package instance
                var designerConnectors = new List<SharedApplicationPackageDesignerConnector>();
                // A server connector with no matching package mapping gets no entry. For example,
                // server connector "Sql" mapped by package instances "SqlA" and "SqlB" yields two
                // entries. Both carry Sql's ConnectorId and settings and differ in
                // NewConnectorName and ApplicationPackageConnector.
                foreach (var connector in serverConnectors)
                {
                    var matchingAppPacks = applicationPackageConnectors.Where(conn => conn.MappedConnectorName == connector.Name).ToList();
                    // The single-match and multi-match branches build identical entries; the only
                    // difference is how many are added.
                    if (matchingAppPacks.Count == 1)
                    {
                        var connectorData = matchingAppPacks.First();
                        var designerConnector = new SharedApplicationPackageDesignerConnector(
                            connector.Name,
                            connector.Description,
                            connector.Species,
                            connector.Type,
                            connector.AssemblyName,
                            connector.UiType,
                            connector.UiAssemblyName,
                            connector.Configuration,
                            connector.RequiresAuthentication,
                            connectorData.NewConnectorName,
                            connector.ConnectorId,
                             connector.ConnectorService)
                        { ApplicationPackageConnector = connectorData };
                        designerConnectors.Add(designerConnector);
                    }
                    else if (matchingAppPacks.Count > 1)
                    {
                        // multiple instance of an app
                        foreach (var connectorData in matchingAppPacks)
                        {
                            var designerConnector = new SharedApplicationPackageDesignerConnector(
                            connector.Name,
                            connector.Description,
                            connector.Species,
                            connector.Type,
                            connector.AssemblyName,
                            connector.UiType,
                            connector.UiAssemblyName,
                            connector.Configuration,
                            connector.RequiresAuthentication,
                            connectorData.NewConnectorName,
                            connector.ConnectorId,
                             connector.ConnectorService)
                            { ApplicationPackageConnector = connectorData };
                            designerConnectors.Add(designerConnector);
                        }
                    }
                }

                // filter application package connectors by those which are licensed
                this.connectors = designerConnectors.Where(x => {
                    // When checkLicense is set, an entry is kept only if a species record with its
                    // species is licensed and has no error message. Otherwise every entry is kept.
                    return (!checkLicense || connectorSpecies.Any(y => y.Species == x.Species && y.IsLicensed && y.ErrorMessage == null));
                }).ToList();



                // Processes entries whose assembly name is set and whose connector and UI can both
                // be created. The license test repeats the filter applied above.
                foreach (var connector in this.connectors.Where(x =>
                {
                    if (checkLicense && !connectorSpecies.Any(y => y.Species == x.Species && y.IsLicensed && y.ErrorMessage == null))
                        return false;

                    return x.AssemblyName != null && ConnectorFactory.CanCreateConnectorAndUI(x);
                }))
                {
                    // Only locally built entries (no ConnectorId) have their settings decrypted.
                    // The instance created here is used only to read its ConfigurationKeys.
                    if (connector.ConnectorId == null)
                    {
                        var connectorInstance = ConnectorFactory.CreateConnector(connector.AssemblyName, connector.Type);
                        connector.Configuration =
                            ProcessConfiguration(connectorInstance, connector.Configuration, this.DecryptConnectorPasswordOrNull);
                    } 
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
