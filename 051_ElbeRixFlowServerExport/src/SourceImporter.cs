/*
 * Restores server data from an XML export. ImportSources walks the input with a forward-only
 * XmlReader and, when it meets a recognised element name, loads that element into an XElement. It
 * hands the element to a matching Import method along with the repository on IServerDataSource
 * that owns that kind of record. Those methods read attributes and child elements into shared or
 * server data objects, fill defaults for optional attributes through the ParseNullable helpers and
 * ImportEnumFallback, and then call the repository's save, store or insert-or-replace method. The
 * importer keeps no state between elements, so records are written in the order they appear in the
 * document.
 */
namespace ElbeRix.Flow.Server.Export {
    using Framework;
    using Framework.Json.BackwordCompatibility;
    using Framework.Util;
    using DataSource.Sources;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Communication.DC.Administration.Branding;
    using ElbeRix.Flow.Communication.DC.Extensions;
    using ElbeRix.Flow.Communication.DC.MenuConfiguration;
    using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
    using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
    using Framework.DotNet.Extensions;
    using DataSource;
    using DC;
    using DC.ApplicationPackage;
    using Cryptography;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Linq;


    /// <summary>
    /// Stateless dispatcher from XML element names to per-record import methods; a single instance
    /// can be reused, and ImportSources is its only public entry point.
    /// </summary>
    public class SourceImporter {
        /// <summary>
        /// Consumes the reader from its current position to the end of input, writing records into
        /// the repositories of source as they are met; a parse or repository failure stops the
        /// import with the exception and leaves the records already saved in place.
        /// </summary>
        public void ImportSources(XmlReader reader, IServerDataSource source ) {
            // Read visits element, text, whitespace and end-tag nodes in document order; only
            // start elements are acted on, and the loop ends when the reader reaches the end of
            // the input.
            while ( reader.Read() ) {
                if ( reader.NodeType == XmlNodeType.Element ) {
                    // There is no default branch, so an element with any other name, such as a
                    // wrapper around a group of records, is not consumed; the next Read descends
                    // into its children, and known records nested inside it are still found.
                    switch ( reader.Name ) {
                        case "connectorConfiguration":
                            // ReadOuterXml returns the element with its whole subtree and moves
                            // the reader past its end tag, so the record's own nested elements are
                            // never revisited by the loop; XElement.Parse then gives the import
                            // method random access to attributes and children.
                            this.ImportConnectorConfiguration( XElement.Parse( reader.ReadOuterXml() ), source.ConnectorSource );
                            break;
                        case "connector":
                            this.ImportConnector( XElement.Parse( reader.ReadOuterXml() ), source.ConnectorSource );
                            break;
                        case "connectorService":
                            this.ImportConnectorService( XElement.Parse( reader.ReadOuterXml() ), source.ConnectorSource );
                            break;
                        case "connectorConfigurationKey":
                            this.ImportConnectorConfigurationKey( XElement.Parse( reader.ReadOuterXml() ), source.ConnectorSource );
                            break;
                        case "language":
                            this.ImportLanguage( XElement.Parse( reader.ReadOuterXml() ), source.EnvironmentConfigurationSource );
                            break;
                        case "logo":
                            // ImportLogo is asynchronous, so it runs on the thread pool and
                            // GetAwaiter().GetResult() blocks until the logo entry is saved,
                            // rethrowing any failure directly rather than wrapped in an
                            // AggregateException; the reader is read inside the lambda, so it has
                            // moved past the logo element before the loop continues.
                            Task.Run( () => this.ImportLogo( XElement.Parse( reader.ReadOuterXml() ), source.EnvironmentConfigurationSource ) ).GetAwaiter().GetResult();
                            break;
                        case "theme":
                            this.ImportTheme( XElement.Parse( reader.ReadOuterXml() ), source.EnvironmentConfigurationSource );
                            break;
                        case "eventConfiguration":
                            this.ImportEventConfiguration( XElement.Parse( reader.ReadOuterXml() ), source.EventSource );
                            break;
                        case "event":
                            this.ImportEvent( XElement.Parse( reader.ReadOuterXml() ), source.EventSource );
                            break;
                        case "flowServerFolder":
                            this.ImportFlowServerFolder( XElement.Parse( reader.ReadOuterXml() ), source.FlowServerObjectSource );
                            break;
                        case "flowServerObject":
                            this.ImportFlowServerObject( XElement.Parse( reader.ReadOuterXml() ), source.FlowServerObjectSource );
                            break;
                        case "execution":
                            this.ImportExecution( XElement.Parse( reader.ReadOuterXml() ), source.ExecutionSource );
                            break;
                        case "process":
                            this.ImportProcess( XElement.Parse( reader.ReadOuterXml() ), source.ProcessSource );
                            break;
                        case "flowServerObjectVersion":
                            this.ImportFlowServerObjectVersion( XElement.Parse( reader.ReadOuterXml() ), source.FlowServerObjectSource );
                            break;
                        case "DISTRIBUTED_VERSION_SOURCE":
                            this.ImportDistributedVersions( XElement.Parse( reader.ReadOuterXml() ), source.FlowServerObjectSource );
                            break;
                        case "shortNameCounter":
                            this.ImportShortNameCounter( XElement.Parse( reader.ReadOuterXml() ), source.FlowServerObjectSource );
                            break;
                        case "workflowScheduleConfiguration":
                            this.ImportWorkflowScheduleConfiguration( XElement.Parse( reader.ReadOuterXml() ), source.FlowServerObjectSource );
                            break;
                        case "menuConfiguration":
                            this.ImportMenuConfiguration( XElement.Parse( reader.ReadOuterXml() ), source.MenuConfigurationSource );
                            break;
                        case "roletree":
                            this.ImportRoleTree( XElement.Parse( reader.ReadOuterXml() ), source.UserSource );
                            break;
                        case "syncConfigs":
                            this.ImportAdSyncConfigList( XElement.Parse( reader.ReadOuterXml() ), source.AdSyncSource );
                            break;
                        case "customProperty":
                            this.ImportCustomProperty( XElement.Parse( reader.ReadOuterXml() ), source.UserSource );
                            break;
                        case "userProfile":
                            this.ImportUserProfile( XElement.Parse( reader.ReadOuterXml() ), source.UserSource );
                            break;
                        case "workflowHeader":
                            this.ImportWorkflowHeader( XElement.Parse( reader.ReadOuterXml() ), source.WorkflowSource );
                            break;
                        case "workflowPublication":
                            this.ImportWorkflowPublication( XElement.Parse( reader.ReadOuterXml() ), source.WorkflowSource );
                            break;
                        case "MIGRATION_SOURCE":
                            this.ImportMigrations( XElement.Parse( reader.ReadOuterXml() ), source.MigrationSource );
                            break;
                        case "devices":
                            this.ImportDevices( XElement.Parse( reader.ReadOuterXml() ), source.DeviceSource );
                            break;
                        case "OpenIdSource":
                            this.ImportOpenIdSources( XElement.Parse( reader.ReadOuterXml() ), source.OpenIdConfigurationSource );
                            break;
                        // The element is read as XML like the others;
                        // ImportApplicationPackageSource deserializes its content into a list of
                        // application packages.
                        case "APPLICATION_PACKAGE_SOURCE_JSON":
                            this.ImportApplicationPackageSource( XElement.Parse( reader.ReadOuterXml() ), source.ApplicationPackageSource );
                            break;
                        case "flowServerApplicationFolder":
                            // This case is the one that receives two repositories; the folder ends
                            // up in the flow server object folder tree.
                            this.ImportApplicationPackageFolder( XElement.Parse( reader.ReadOuterXml() ), source.ApplicationPackageSource, source.FlowServerObjectSource );
                            break;
                        case "session":
                            this.ImportSession( XElement.Parse( reader.ReadOuterXml() ), source.SessionSource );
                            break;
                        case "sitting":
                            this.ImportSitting( XElement.Parse( reader.ReadOuterXml() ), source.SessionSource );
                            break;
                        case "helpRequest":
                            this.ImportHelpRequest( XElement.Parse( reader.ReadOuterXml() ), source.HelpRequestSource );
                            break;
                        case "externalProvider":
                            this.ImportExternalProvider(XElement.Parse(reader.ReadOuterXml()), source.ExternalProvidersSource);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds an external provider from the required Name and AuthorizationURL attributes and
        /// one SharedScope for each child scope element, taking the scope's Name and integer Id; a
        /// missing attribute throws NullReferenceException and a non-numeric scope Id makes
        /// int.Parse throw.
        /// </summary>
        private void ImportExternalProvider(XElement elem, IExternalProviderSource source)
        {
            // No identifier is read from the element; every imported provider is handed to
            // SaveExternalProvider with Id set to -1.
            var sharedExternalProvider = new SharedExternalProvider
            {
                Id = -1,
                Name = elem.Attribute("Name").Value,
                AuthorizationURL = elem.Attribute("AuthorizationURL").Value,
                Scopes = elem.Elements("scope").Select(itm => new SharedScope(itm.Attribute("Name").Value, int.Parse(itm.Attribute("Id").Value))).ToList()
            };
            source.SaveExternalProvider(sharedExternalProvider);
        }

        /// <summary>
        /// Rebuilds a help request from sixteen attributes passed in order to the ServerHelpRequest
        /// constructor. All of them are required, so a missing one throws NullReferenceException at
        /// .Value. Guid.Parse, DateTime.Parse and Enum.Parse throw on malformed text, and Status
        /// must match a SharedHelpRequestStatus name or number, case-sensitively.
        /// </summary>
        private void ImportHelpRequest( XElement elem, IHelpRequestSource helpRequestSource ) {
            helpRequestSource.SaveHelpRequest( new ServerHelpRequest(
                elem.Attribute("Id").Value,
                elem.Attribute("Login").Value,
                Guid.Parse( elem.Attribute("HandoverId").Value ),
                Guid.Parse( elem.Attribute("ExecutionId").Value ),
                Guid.Parse( elem.Attribute("Workflow").Value ),
                Guid.Parse( elem.Attribute("WorkflowVersion").Value ),
                Guid.Parse( elem.Attribute("ProcessIdentity").Value ),
                DateTime.Parse( elem.Attribute("TimeStamp").Value ),
                elem.Attribute("RequestComment").Value,
                elem.Attribute("ResponseComment").Value,
                elem.Attribute("DeliverableExecution").Value,
                ( SharedHelpRequestStatus )Enum.Parse( typeof( SharedHelpRequestStatus ), elem.Attribute("Status").Value ),
                elem.Attribute("LanguageCode").Value,
                elem.Attribute("ErrorMessage").Value,
                elem.Attribute("InstanceName").Value,
                elem.Attribute("TransactionName").Value
            ) );
        }

        /// <summary>
        /// A session element carries Login, SessionKey and ActiveSittingKey directly as attributes,
        /// which ParseSession turns into a ServerSession.
        /// </summary>
        private void ImportSession( XElement elem, ISessionSource sessionSource ) {
            sessionSource.StoreSession( this.ParseSession( elem ) );
        }

        /// <summary>
        /// A sitting nests its owning session as a child Session element, read with the same
        /// ParseSession, plus its own device attributes; DeviceToken and TimestampUtc are assigned
        /// on the created sitting before it is stored.
        /// </summary>
        private void ImportSitting( XElement elem, ISessionSource sessionSource ) {
            // A missing Session child makes ParseSession throw NullReferenceException, and
            // OperatingSystem must be a SharedClientType name or number, matched case-sensitively
            // by Enum.Parse.
            var sitting = ServerSitting.Create( this.ParseSession( elem.Element("Session") ), elem.Attribute("DeviceId").Value, ( SharedClientType )Enum.Parse( typeof( SharedClientType ), elem.Attribute("OperatingSystem").Value ) );
            sitting.DeviceToken = elem.Attribute("DeviceToken").Value;
            // DateTime.Parse uses the current culture and gives DateTimeKind.Unspecified unless
            // the text carries an offset or a Z suffix; nothing here converts the value to UTC.
            sitting.TimestampUtc = DateTime.Parse( elem.Attribute("TimestampUtc").Value );
            sessionSource.StoreSitting( sitting );
        }

        /// <summary>
        /// Shared by ImportSession and ImportSitting, so a standalone session and one embedded in a
        /// sitting are read identically: Login as text and both keys as GUIDs that must be present
        /// and well formed.
        /// </summary>
        private ServerSession ParseSession( XElement elem ) {
            return ServerSession.Create( elem.Attribute("Login").Value, Guid.Parse( elem.Attribute("SessionKey").Value ), Guid.Parse( elem.Attribute("ActiveSittingKey").Value ) );
        }

        /// <summary>
        /// Reads the schedule for one server object. ServerObjectIdentifier, Start, HasEnd, End and
        /// Enable must be present and parse. MachineUser, RepeatInterval and Status stay null when
        /// absent, and StartTz and EndTz become null when absent or empty.
        /// </summary>
        private void ImportWorkflowScheduleConfiguration( XElement elem, IFlowServerObjectSource flowServerObjectSource ) {
            // End is read unconditionally, so the attribute is required even when HasEnd is false.
            SharedFlowServerObjectScheduleConfiguration scheduleConfiguration = new SharedFlowServerObjectScheduleConfiguration {
                ServerObjectIdentifier = Guid.Parse( elem.Attribute("ServerObjectIdentifier").Value ),
                MachineUser = elem.Attribute("MachineUser")?.Value,
                RepeatInterval = elem.Attribute("RepeatInterval")?.Value,
                Start = DateTime.Parse( elem.Attribute("Start").Value ),
                HasEnd = bool.Parse( elem.Attribute("HasEnd").Value ),
                End = DateTime.Parse( elem.Attribute("End").Value ),
                EndTz = ParseNullableDatetime(elem.Attribute("EndTz")),
                StartTz = ParseNullableDatetime(elem.Attribute("StartTz")),
                Enable = bool.Parse( elem.Attribute("Enable").Value ),
                Status = elem.Attribute("Status")?.Value
            };

            // The configuration is keyed by ServerObjectIdentifier; the element carries no
            // separate identifier of its own.
            flowServerObjectSource.SaveScheduleConfiguration( scheduleConfiguration );
        }

        /// <summary>
        /// Almost everything on a connector configuration is optional: a missing Id or
        /// ConnectorService gives null, and a missing RequiresAuthentication gives false. Name,
        /// Species and ConnectorServiceName become null when absent, while the configuration and
        /// authDefinition entries form key/value dictionaries.
        /// </summary>
        private void ImportConnectorConfiguration( XElement elem, IConnectorSource source ) {
            SharedConnectorConfiguration sco = new SharedConnectorConfiguration {
                Id = ParseNullableGuid( elem.Attribute("Id") ),
                ConnectorServiceName = elem.Attribute("ConnectorServiceName")?.Value,
                ConnectorService = ParseNullableGuid( elem.Attribute("ConnectorService") ),
                RequiresAuthentication = ParseNullableBoolAsDefault(elem.Attribute("RequiresAuthentication"), defaultValue: false),
                Name = elem.Attribute("Name")?.Value,
                Species = elem.Attribute("Species")?.Value,
                Configuration = elem.Elements("configuration").ToDictionary( e => e.Attribute("Key").Value, e => e.Attribute("Value").Value ),
                ClientAuthDefinitionType = (SharedClientAuthDefinitionType)Enum.Parse(typeof(SharedClientAuthDefinitionType), elem.Attribute("ClientAuthDefinitionType")?.Value ?? nameof(SharedClientAuthDefinitionType.None)),
                ClientAuthDefinition = elem.Elements("authDefinition").ToDictionary(e => e.Attribute("Key").Value, e => e.Attribute("Value").Value)
            };
            // The configuration is passed on as built; Id may be null here when the export had
            // none.
            source.SaveConnectorConfiguration( sco );
        }

        /// <summary>
        /// Unlike the configuration above, Name, Description and Species are required constructor
        /// arguments, and RequiresAuthentication stays null when absent (ParseNullableBool) instead
        /// of becoming false.
        /// </summary>
        private void ImportConnector( XElement elem, IConnectorSource source ) {
            ServerConnector connector = new ServerConnector( elem.Attribute( "Name" ).Value, elem.Attribute( "Description" ).Value, elem.Attribute( "Species" ).Value, elem.Elements( "configuration" ).ToDictionary( e => e.Attribute( "Key" ).Value, e => e.Attribute( "Value" ).Value ) ) {
                Id = ParseNullableGuid( elem.Attribute( "Id" ) ),
                ConnectorService = ParseNullableGuid( elem.Attribute( "ConnectorService" ) ),
                RequiresAuthentication = ParseNullableBool( elem.Attribute( "RequiresAuthentication" ) ),
                ClientAuthDefinitionType = (SharedClientAuthDefinitionType)Enum.Parse(typeof(SharedClientAuthDefinitionType), elem.Attribute("ClientAuthDefinitionType")?.Value ?? nameof(SharedClientAuthDefinitionType.None)),
                ClientAuthDefinition = elem.Elements("authDefinition").ToDictionary(e => e.Attribute("Key").Value, e => e.Attribute("Value").Value)
            };
            // StoreOrUpdateConnector is called for the connector even when Id is null.
            source.StoreOrUpdateConnector( connector );
        }

        /// <summary>
        /// Id, ConnectorService, Type, DisplayName, Order, DefaultValue and Optional are required,
        /// and Order must be an integer in the current culture; only ParentId may be absent or
        /// empty, giving null.
        /// </summary>
        private void ImportConnectorConfigurationKey( XElement elem, IConnectorSource source ) {
            ServerConnectorConfigurationKey key = new ServerConnectorConfigurationKey {
                Id = Guid.Parse( elem.Attribute("Id").Value ),
                ParentId = ParseNullableGuid( elem.Attribute("ParentId") ),
                ConnectorService = Guid.Parse( elem.Attribute("ConnectorService").Value ),
                Type = elem.Attribute("Type").Value,
                DisplayName = elem.Attribute("DisplayName").Value,
                Order = Int32.Parse( elem.Attribute("Order").Value ),
                DefaultValue = elem.Attribute("DefaultValue").Value,
                Optional = Boolean.Parse( elem.Attribute("Optional").Value ),
                AllowedValues = elem.Elements("allowedValues").Select( e => new KeyValuePair<string, string>( e.Attribute( "Key" ).Value, e.Attribute( "Value" ).Value ) ).ToList()
            };

            // The repository takes a list, so the single key is wrapped in a one-element list;
            // configuration keys are therefore stored one call per element.
            source.StoreOrUpdateConfigurationKeys( new List<ServerConnectorConfigurationKey> { key } );
        }

        /// <summary>
        /// Most attributes are required, including LastContact as a date, Version and the three key
        /// strings, which are stored exactly as exported. DesignEndpoint and IPCNamedPipe become
        /// null when absent, and a missing SupportsDesignChannel means false.
        /// </summary>
        private void ImportConnectorService( XElement elem, IConnectorSource source ) {
            ServerConnectorService connectorService = new ServerConnectorService {
                Id = Guid.Parse( elem.Attribute("Id").Value ),
                DisplayName = elem.Attribute("DisplayName").Value,
                Description = elem.Attribute("Description").Value,
                Species = elem.Attribute("Species").Value,
                CanTestCredentials = Boolean.Parse( elem.Attribute("CanTestCredentials").Value ),
                MetadataEndpoint = elem.Attribute("MetadataEndpoint").Value,
                ExecutionEndpoint = elem.Attribute("ExecutionEndpoint").Value,
                MiscellaneousEndpoint = elem.Attribute("MiscellaneousEndpoint").Value,
                ConfigurationEndpoint = elem.Attribute("ConfigurationEndpoint").Value,
                LastContact = DateTime.Parse( elem.Attribute("LastContact").Value ),
                Version = elem.Attribute("Version").Value,
                IsLocalService = Boolean.Parse( elem.Attribute("IsLocalService").Value ),
                ServicePublicKey = elem.Attribute("ServicePublicKey").Value,
                PublicKey = elem.Attribute("PublicKey").Value,
                PrivateKey = elem.Attribute("PrivateKey").Value,
                DesignEndpoint = elem.Attribute("DesignEndpoint")?.Value,
                IPCNamedPipe = elem.Attribute("IPCNamedPipe")?.Value,
                SupportsDesignChannel = bool.Parse(elem.Attribute("SupportsDesignChannel")?.Value ?? "false")
            };

            // The service keeps the Id from the export, so store-or-update resolves against that
            // identifier.
            source.StoreOrUpdateConnectorService( connectorService );
        }

        /// <summary>
        /// Missing or empty attribute gives null; any other text goes to Guid.Parse, which throws
        /// FormatException on non-GUID text. For example, Id="" yields null but Id="abc" throws.
        /// </summary>
        static Guid? ParseNullableGuid( XAttribute attr ) {
            if ( attr != null && !String.IsNullOrEmpty( attr?.Value ) )
                return Guid.Parse( attr.Value );
            else
                return null;
        }

        /// <summary>
        /// Same rule for dates: absent or empty gives null, otherwise DateTime.Parse with the
        /// current culture, which throws on text it cannot read.
        /// </summary>
        static DateTime? ParseNullableDatetime( XAttribute attr ) {
            if ( attr != null && !String.IsNullOrEmpty( attr?.Value ) )
                return DateTime.Parse( attr.Value );
            else
                return null;
        }

        /// <summary>
        /// Absent or empty gives null; bool.Parse accepts true or false in any letter case with
        /// surrounding whitespace and throws on anything else, such as 1 or yes.
        /// </summary>
        static bool? ParseNullableBool( XAttribute attr ) {
            if ( attr != null && !String.IsNullOrEmpty( attr?.Value ) )
                return bool.Parse( attr.Value );
            else
                return null;
        }

        /// <summary>
        /// A missing or empty attribute returns default, which for bool is false; any other text
        /// goes through bool.Parse and can throw.
        /// </summary>
        private static bool ParseNullableBoolAsDefault(XAttribute attr, bool defaultValue)
        {
            if (attr == null || String.IsNullOrEmpty(attr.Value))
                return default;
            return bool.Parse(attr.Value);
        }

        /// <summary>
        /// Participants come from the text content of participant children, StartedByLogin and the
        /// two GUIDs are required, and a missing CalculatedProcessIdentity becomes an empty string
        /// rather than null.
        /// </summary>
        private void ImportProcess( XElement elem, IProcessSource source ) {
            ServerProcess process = new ServerProcess(
                Guid.Parse( elem.Attribute("ProcessIdentity").Value ),
                Guid.Parse( elem.Attribute("WorkflowVersion").Value ),
                elem.Elements("participant").Select( e => e.Value ),
                elem.Attribute("StartedByLogin").Value, 
                Guid.Parse( elem.Attribute("StartedBySitting").Value ),
                elem.Attribute("CalculatedProcessIdentity")?.Value ?? "" );

            // InsertOrReplace lets an import run over existing data without a duplicate-key error
            // for the same process identity.
            source.InsertOrReplace( process );
        }

        /// <summary>
        /// Restores one handover in up to three writes, all keyed by HandoverIdentity: the
        /// execution info, then its roles, then its received-execution record when one is present.
        /// </summary>
        private void ImportExecution( XElement elem, IExecutionSource source ) {
            ServerExecutionInfo executionInfo = new ServerExecutionInfo {
                HandoverIdentity = Guid.Parse( elem.Attribute("HandoverIdentity").Value ),
                ExecutionIdentity = Guid.Parse( elem.Attribute("ExecutionIdentity").Value ),
                WorkflowIdentity = Guid.Parse( elem.Attribute("WorkflowIdentity").Value ),
                WorkflowVersion = Guid.Parse( elem.Attribute("WorkflowVersion").Value ),
                ExecutionGroupKey = ParseNullableGuid( elem.Attribute("ExecutionGroupKey") ),
                ProcessIdentity = Guid.Parse( elem.Attribute("ProcessIdentity").Value ),
                Status = ( SharedExecutionStatus )Enum.Parse( typeof( SharedExecutionStatus ), elem.Attribute("Status").Value ),
                Title = this.ParseMultilanguageString( elem.Element("Title") ),
                TaskName = this.ParseMultilanguageString( elem.Element("TaskName") ),
                LastUser = elem.Attribute("LastUser").Value,
                LastUserFullName = elem.Attribute("LastUserFullName").Value,
                CreationDate = DateTime.Parse( elem.Attribute("CreationDate").Value ),
                PickUpDate = ParseNullableDatetime( elem.Attribute("PickUpDate") ),
                ReservedBy = elem.Attribute("ReservedBy").Value.IfNullOrEmpty( null ),
                PeggedUser = elem.Attribute("PeggedUser").Value.IfNullOrEmpty( null ),
                FileName = elem.Attribute("FileName").Value,
                FinishDate = ParseNullableDatetime( elem.Attribute("FinishDate") ),
                CalculatedProcessIdentity = elem.Attribute("CalculatedProcessIdentity").Value,
                PackedPublicProperties = elem.Element("PackedPublicProperties").Value
            };

            // The handover is inserted before its roles and received execution, which are written
            // with its HandoverIdentity.
            source.InsertHandover( executionInfo );
            // Any child of roles counts, whatever its name; when roles is absent an empty sequence
            // is passed, so InsertHandoverRoles is still called.
            source.InsertHandoverRoles( executionInfo.HandoverIdentity, elem.Element( "roles" )?.Elements().Select( e => e.Value ) ?? Enumerable.Empty<string>() );

            // ReceivedExecution is optional; without it only the handover and its roles are
            // written.
            XElement receivedExecutionElem = elem.Element( "ReceivedExecution" );
            if ( receivedExecutionElem != null ) {
                ServerReceivedExecution receivedExecution = new ServerReceivedExecution {
                    HandoverIdentity = executionInfo.HandoverIdentity,
                    ExecutionIdentity = executionInfo.ExecutionIdentity,
                    HasCompletedMachineSequence = Boolean.Parse( receivedExecutionElem.FirstAttribute.Value )
                };
                source.InsertReceivedExecution( receivedExecution );
            }
        }

        /// <summary>
        /// Restores directory sync settings held in one container: the syncConfig list, then an
        /// optional LDAP block and an optional Azure block, each saved through its own repository
        /// call.
        /// </summary>
        private void ImportAdSyncConfigList(XElement container, IAdSyncSource source)
        {
            List<ServerAdSyncConfig> syncConfigs = new List<ServerAdSyncConfig>();
            foreach (var item in container.Elements("syncConfig"))
            {
                // TryParse leaves the flag false when the child element is missing or not a
                // boolean, so entries without it import as not excluding disabled users.
                bool.TryParse(item.Element("ExcludeDisabledUsers")?.Value, out bool excludeDisabledUsers);

                ServerAdSyncConfig syncConfig = new ServerAdSyncConfig(
                    item.Attribute("Group").Value,
                    item.Attribute("RolePath").Value,
                    item.Element("Script").Value,
                    excludeDisabledUsers,
                    ImportEnumFallback(item, "AdSyncOptions", SharedAdSyncOptions.None),
                    ImportEnumFallback(item, "SharedSyncSource", SharedSyncSource.ActiveDirectory) // backwards compatibility 
                );
                syncConfigs.Add(syncConfig);
            }
            // The whole list is saved in one call under SharedSyncSource.Manual, whatever source
            // each entry carries; a container with no syncConfig children still calls SaveConfigs
            // with an empty list.
            source.SaveConfigs(SharedSyncSource.Manual, syncConfigs);

            // The LDAP block is optional; when absent, SaveLdapConfig is not called at all.
            XElement syncLdapConfig = container.Element("syncLdapConfig");
            if (syncLdapConfig != null)
            {
                // Missing Domain, User or Password become empty strings, the password is stored as
                // exported, and the element itself is also handed to the constructor.
                source.SaveLdapConfig(new ServerAdLdapConfig(
                    syncLdapConfig.Attribute("Domain")?.Value ?? String.Empty,
                    syncLdapConfig.Attribute("User")?.Value ?? String.Empty,
                    syncLdapConfig.Attribute("Password")?.Value ?? String.Empty,
                    syncLdapConfig
                ));
            }

            XElement syncAzureConfig = container.Element("syncAzureConfig");

            // The Azure block is optional; when absent, SaveAzureConfig is not called at all.
            if (syncAzureConfig != null)
            {
                // TryParse yields Guid.Empty when ApplicationId is absent or malformed, instead of
                // throwing; ClientId below follows the same rule.
                Guid.TryParse(syncAzureConfig.Attribute("ApplicationId")?.Value, out Guid applicationId);

                Guid.TryParse(syncAzureConfig.Attribute("ClientId")?.Value, out Guid clientId);

                // An absent or empty IncludeDomain gives false, while present text still goes
                // through bool.Parse and can throw.
                bool includeDomain = ParseNullableBool(syncAzureConfig.Attribute("IncludeDomain")) ?? default;

                source.SaveAzureConfig(new ServerAdAzureConfig(
                    syncAzureConfig.Attribute("Tenant")?.Value ?? String.Empty,
                    applicationId,
                    syncAzureConfig.Attribute("ApplicationSecret")?.Value ?? String.Empty,
                            clientId,
                    syncAzureConfig,
                    includeDomain
                ));
            }
        }

        /// <summary>
        /// Code and Name are both required; the pair is saved through SaveLanguage.
        /// </summary>
        private void ImportLanguage(XElement elem, IEnvironmentConfigurationSource source)
        {
            SharedLanguage language = new SharedLanguage(elem.Attribute("Code").Value, elem.Attribute("Name").Value);
            source.SaveLanguage(language);
        }

        /// <summary>
        /// Only the FileName attribute is read; the save is awaited so the caller in ImportSources
        /// can block until it completes.
        /// </summary>
        private async Task ImportLogo(XElement elem, IEnvironmentConfigurationSource source)
        {
            string logoFileName = elem.Attribute("FileName").Value;
            var logo = new SharedLogo {
                FileName = logoFileName
            };
            await source.SaveLogoDbEntry(logo);
        }

        /// <summary>
        /// All attributes are read into locals before construction, so a missing one fails before
        /// SaveTheme is reached; Identifier must be a GUID and IsDefault and IsActive must be
        /// boolean text.
        /// </summary>
        private void ImportTheme(XElement elem, IEnvironmentConfigurationSource source)
        {
            string identifier = elem.Attribute("Identifier").Value;
            string name = elem.Attribute("Name").Value;
            string colorHexCodeBanner = elem.Attribute("ColorHexCodeBanner").Value;
            string colorHexCodeHeader = elem.Attribute("ColorHexCodeHeader").Value;
            string colorHexCodeButton = elem.Attribute("ColorHexCodeButton").Value;
            string isDefault = elem.Attribute("IsDefault").Value;
            string isActive = elem.Attribute("IsActive").Value;
            // ColorHexCodes keeps one entry per ColorHexCodes child, in document order, taking
            // each child's text.
            List<string> colors = elem.Elements("ColorHexCodes").Select(e => e.Value).ToList();

            SharedTheme theme = new SharedTheme
            {
                Identifier = Guid.Parse(identifier),
                Name = name,
                ColorHexCodes = colors,
                ColorHexCodeBanner = colorHexCodeBanner,
                ColorHexCodeHeader = colorHexCodeHeader,
                ColorHexCodeButton = colorHexCodeButton,
                IsActive = Boolean.Parse(isActive),
                IsDefault = Boolean.Parse(isDefault)
            };
            source.SaveTheme(theme);
        }

        /// <summary>
        /// The event name, login, workflow version and start parameters are all required; the
        /// result is passed to SetEventConfiguration.
        /// </summary>
        private void ImportEventConfiguration(XElement elem, IEventSource source) {
            SharedEventConfiguration eventConfiguration = new SharedEventConfiguration {
                EventName = elem.Attribute("EventName").Value,
                Login = elem.Attribute("Login").Value,
                WorkflowVersionIdentifier = Guid.Parse( elem.Attribute("WorkflowVersionIdentifier").Value ),
                StartParameters = elem.Attribute("StartParameters").Value
            };
            source.SetEventConfiguration( eventConfiguration );
        }

        /// <summary>
        /// Restores a logged event with its payload, error text, status and timestamp; the Id comes
        /// from the export, and Status must be an EventStatus name or number.
        /// </summary>
        private void ImportEvent(XElement elem, IEventSource source) {
            SharedEvent eventObject = new SharedEvent {
                Data = elem.Attribute("Data").Value,
                Error = elem.Attribute("Error").Value,
                EventName = elem.Attribute("EventName").Value,
                Id = Guid.Parse( elem.Attribute("Id").Value ),
                Status = ( SharedEvent.EventStatus )Enum.Parse( typeof( SharedEvent.EventStatus ), elem.Attribute("Status").Value ),
                Timestamp = DateTime.Parse( elem.Attribute("Timestamp").Value )
            };
            source.RegisterEvent( eventObject );
        }

        /// <summary>
        /// Identifier and ParentIdentifierOrEmptyGuid must be present and valid GUIDs, while
        /// SubscriptionLinkOrNull may be absent and then passes null.
        /// </summary>
        private void ImportFlowServerFolder(XElement elem, IFlowServerObjectSource source) {
            SharedFlowServerFolder folder = new SharedFlowServerFolder(
                Guid.Parse( elem.Attribute( "Identifier" ).Value ),
                elem.Attribute("Name").Value,
                Guid.Parse( elem.Attribute( "ParentIdentifierOrEmptyGuid" ).Value ),
                elem.Attribute( "SubscriptionLinkOrNull" )?.Value
            );

            source.SaveFlowServerFolder( folder );
        }

        /// <summary>
        /// FolderIdentifier, ParentIdentifierOrEmptyGuid and ApplicationPackageIdentifier must be
        /// GUIDs and HashedKey must be present, or construction throws before anything is saved.
        /// </summary>
        private void ImportApplicationPackageFolder(XElement elem, IApplicationPackageSource source, IFlowServerObjectSource flowSource)
        {
            SharedApplicationPackageFolder folder = new SharedApplicationPackageFolder(
                Guid.Parse(elem.Attribute("FolderIdentifier").Value),
                elem.Attribute("Name").Value,
                Guid.Parse(elem.Attribute("ParentIdentifierOrEmptyGuid").Value),
                elem.GetAttributeValueOrTypeDefault<bool>("Locked"),
                Guid.Parse(elem.Attribute("ApplicationPackageIdentifier").Value),
                elem.Attribute("HashedKey").Value
            );

            // The folder is written into the flow server object folder tree with its identifier,
            // name and parent, so it sits alongside the folders restored by
            // ImportFlowServerFolder.
            flowSource.SaveFlowServerFolder(new SharedFlowServerFolder
            {
                Identifier = folder.FolderIdentifier,
                Name = folder.Name,
                ParentIdentifierOrEmptyGuid = folder.ParentIdentifierOrEmptyGuid
            });
        }

        /// <summary>
        /// Saves each device child on its own as it is parsed. Type and Status fall back to Unknown
        /// and Registered when absent or unrecognised, while LastLogin, Name, DeviceId and LastUser
        /// are required.
        /// </summary>
        private void ImportDevices(XElement container, IDeviceSource deviceSource)
        {
            var devices = new List<SharedDevice>();
            foreach (var item in container.Elements("device"))
            {
                var lastLogin = DateTime.Parse(item.Attribute("LastLogin").Value);

                var type = ImportEnumFallback<SharedClientType>(item, "Type", SharedClientType.Unknown);

                var status = ImportEnumFallback(item, "Status", SharedDeviceStatus.Registered);

                SharedDevice device = new SharedDevice
                {
                    LastLogin = lastLogin,
                    Type = type,
                    Status = status,
                    Name = item.Attribute("Name").Value,
                    DeviceId = item.Attribute("DeviceId").Value,
                    LastUser = item.Attribute("LastUser").Value
                };
                devices.Add(device);
                // A failure on a later device leaves the earlier ones already saved.
                deviceSource.SaveDevice(device);
            }
        }

        /// <summary>
        /// Restores an OpenID Connect configuration. Most settings are optional flags that default
        /// to false, with string settings defaulting to null or empty.
        /// </summary>
        private void ImportOpenIdSources(XElement elem, IOpenIdConfigurationSource configurationSource)
        {
            // Only the exact text Hybrid selects the hybrid flow; any other value, including a
            // different letter case, gives AuthorizationCode, and a missing attribute throws
            // NullReferenceException.
            var authenticationFlow = elem.Attribute("AuthenticationFlow").Value == nameof(AuthenticationFlow.Hybrid) ?
                AuthenticationFlow.Hybrid :
                AuthenticationFlow.AuthorizationCode;


            // AuthorityUrl, ClientId and Scope stay null when absent, while UserNameClaimsKey and
            // ExtraQueryParams become empty strings.
            var openIdConfiguration = new SharedUltimateOpenIdConfiguration
            {
                AuthorityUrl = elem.Attribute("AuthorityUrl")?.Value,
                ClientId = elem.Attribute("ClientId")?.Value,
                Scope = elem.Attribute("Scope")?.Value,
                DoNotRequireAccessTokenHash =
                    bool.Parse(elem.Attribute("DoNotRequireAccessTokenHash")?.Value ?? "false"),
                DoNotRequireAuthorizationCodeHash =
                    bool.Parse(elem.Attribute("DoNotRequireAuthorizationCodeHash")?.Value ?? "false"),
                AuthenticationFlow = authenticationFlow,
                DoNotValidateDiscoveryEndpoints =
                    bool.Parse(elem.Attribute("DoNotValidateDiscoveryEndpoints")?.Value ?? "false"),
                DoNotValidateIssuerName = bool.Parse(elem.Attribute("DoNotValidateIssuerName")?.Value ?? "false"),
                UserNameClaimsKey = elem.Attribute("UserNameClaimsKey")?.Value ?? string.Empty,
                AllowUserPasswordLogin = bool.Parse(elem.Attribute("AllowUserPasswordLogin")?.Value ?? "false"),
                ClockSkew = int.Parse(elem.Attribute("ClockSkew")?.Value ?? "360"),
                ExcludeDomain = bool.Parse(elem.Attribute("ExcludeDomain")?.Value ?? "false"),
                IsActive = bool.Parse(elem.Attribute("IsActive")?.Value ?? "false"),
                ExtraQueryParams = elem.Attribute("ExtraQueryParams")?.Value ?? string.Empty,
                EphemeralBrowserSession = bool.Parse(elem.Attribute("EphemeralBrowserSession")?.Value ?? "true"),
            };
            // The shared form is converted to the server form before it is saved.
            configurationSource.SaveConfiguration(
                ServerUltimateOpenIdConfiguration.ToServerUltimateOpenIdConfiguration(openIdConfiguration)
            );
        }

        /// <summary>
        /// Adds one translation per translation child to the new string's Translations collection.
        /// The element must not be null, and every translation needs LanguageCode and Value. It is
        /// used for public property display names, while ParseMultilanguageString builds a fresh
        /// list instead.
        /// </summary>
        private SharedMultilanguageString ImportSharedMultilanguageString(XElement sharedMultilanguageStringElement)
        {
            var retVal = new SharedMultilanguageString();
            foreach (var translationsElement in sharedMultilanguageStringElement.Elements("translation"))
            {
                var translation = new SharedTranslation();
                translation.LanguageCode = translationsElement.Attribute("LanguageCode").Value;
                translation.Value = translationsElement.Attribute("Value").Value;
                retVal.Translations.Add(translation);
            }

            return retVal;
        }

        /// <summary>
        /// Reads a flow server object whose descriptive fields sit on a required child Metadata
        /// element, while Identifier and ApplicationPackageId are attributes of the outer element.
        /// </summary>
        private void ImportFlowServerObject(XElement elem, IFlowServerObjectSource source) {
            var meta = elem.Element("Metadata");

            var publicProperites = new List<SharedPublicPropertyDescription>();

            // public_properties is optional; without it the object gets an empty list of public
            // properties.
            var publicPropsElem = meta.Element("public_properties");
            if (publicPropsElem != null)
            {
                foreach (var publicPropElem in publicPropsElem.Elements("public_property"))
                {
                    var publicProp = new SharedPublicPropertyDescription();
                    publicProp.VariableName = publicPropElem.Attribute("VariableName").Value;
                    // An absent or unrecognised ValueType becomes String, and the translations
                    // child is required for the display name.
                    publicProp.ValueType = ImportEnumFallback<SharedValueType>(publicPropElem, "ValueType", SharedValueType.String);
                    publicProp.DisplayName = this.ImportSharedMultilanguageString(publicPropElem.Element("translations"));
                    publicProperites.Add(publicProp);
                }
            }

            // An absent or empty ApplicationPackageId becomes Guid.Empty; otherwise the text must
            // be a valid GUID.
            var workflowObjectApplicationPackageId = this.ImportElementValue(elem, "ApplicationPackageId");
            var applicationPackageId = !String.IsNullOrEmpty(workflowObjectApplicationPackageId) ? Guid.Parse(workflowObjectApplicationPackageId) : Guid.Empty;

            ServerFlowObject serverFlowObject = new ServerFlowObject
            {
                Identifier = Guid.Parse( elem.Attribute("Identifier").Value ),
                ApplicationPackageId = applicationPackageId,
                Metadata = new SharedFlowServerObjectMetaData {
                    ApplicationMetaData = meta.Elements("metaData").ToDictionary( e => e.Attribute( "Key" ).Value, e => e.Attribute( "Value" ).Value ),
                    Deleted = bool.Parse( meta.Attribute("Deleted").Value ),
                    FolderIdentifier = Guid.Parse( meta.Attribute("FolderIdentifier").Value ),
                    Name = meta.Attribute("Name").Value,
                    PublicProperties = publicProperites,
                    Type = ( ServerObjectType )Enum.Parse( typeof( ServerObjectType ), meta.Attribute("Type").Value ),
                    PredefinedWorkflowInput = ( SharedPredefinedWorkflowInput ) Enum.Parse( typeof( SharedPredefinedWorkflowInput ), meta.Attribute( "PredefinedWorkflowInput" )?.Value ?? nameof( SharedPredefinedWorkflowInput.Empty ) ),
                    WorkflowOutputType = ( SharedWorkflowOutputType ) Enum.Parse( typeof( SharedWorkflowOutputType ), meta.Attribute( "WorkflowOutputType" )?.Value ?? nameof( SharedWorkflowOutputType.Json ) ),
                }
            };

            // Created rather than inserted or replaced; the repository decides what happens when
            // the Identifier already exists.
            source.CreateFlowServerObject( serverFlowObject );
        }

        /// <summary>
        /// CheckInUser, CommittMessageOrNull and DataIdentifier may be absent and become null, but
        /// PublishMessageOrNull must be present as an attribute, as must the identifiers, State,
        /// Errors and VersionNumber.
        /// </summary>
        void ImportFlowServerObjectVersion( XElement elem, IFlowServerObjectSource source ) {
            SharedFlowServerObjectVersion desc = new SharedFlowServerObjectVersion {
                CheckInTime = DateTime.Parse( elem.Attribute("CheckInTime").Value ),
                CheckInUser = elem.Attribute( "CheckInUser" )?.Value,
                CommittMessageOrNull = elem.Attribute("CommittMessageOrNull")?.Value,
                IsActiveVersion = Boolean.Parse( elem.Attribute("IsActiveVersion").Value ),
                PublishMessageOrNull = elem.Attribute("PublishMessageOrNull").Value,
                ServerObjectIdentifier = Guid.Parse( elem.Attribute("ServerObjectIdentifier").Value ),
                SourceVersionIdentityOrEmpty = Guid.Parse( elem.Attribute("SourceVersionIdentityOrEmpty").Value ),
                State = ( ServerObjectVersionState )Enum.Parse( typeof( ServerObjectVersionState ), elem.Attribute("State").Value ),
                VersionDependencies = elem.Elements("dependency").Select( e => Guid.Parse( e.Value ) ).ToList(),
                VersionIdentifier = Guid.Parse( elem.Attribute("VersionIdentifier").Value ),
                VersionNumber = int.Parse( elem.Attribute("VersionNumber").Value ),
                Errors = ( ServerObjectVersionError )Enum.Parse( typeof( ServerObjectVersionError ), elem.Attribute("Errors").Value ),
                DataIdentifier = elem.Attribute("DataIdentifier")?.Value,
                VersionMetaData = elem.Elements("metaData").ToDictionary( e => e.Attribute( "Key" ).Value, e => e.Attribute( "Value" ).Value )
            };

            // Insert-or-replace keyed on the version lets a version be re-imported over existing
            // data.
            source.InsertOrReplaceFlowServerObjectVersion( desc );
        }

        /// <summary>
        /// A distributed version needs all six attributes; When is parsed in the current culture
        /// and OriginVersionNumber must fit an int.
        /// </summary>
        void ImportDistributedVersions( XElement elem, IFlowServerObjectSource source ) {
            SharedDistributedVersion desc = new SharedDistributedVersion {
                VersionIdentifier = Guid.Parse(elem.Attribute("VersionIdentifier").Value),
                ServerObjectIdentifier = Guid.Parse(elem.Attribute("ServerObjectIdentifier").Value),
                Comment = elem.Attribute("Comment").Value,
                When = DateTime.Parse( elem.Attribute( "When" ).Value ),
                OriginVersionNumber = int.Parse( elem.Attribute( "OriginVersionNumber" ).Value ),
                VersionDataSavedOnDisc = bool.Parse( elem.Attribute( "VersionDataSavedOnDisc" ).Value )
            };
            source.InsertOrReplaceDistributedVersion( desc );
        }

        /// <summary>
        /// XmlConvert.ToInt32 parses LastNumber independently of culture, unlike the int.Parse
        /// calls elsewhere, and throws on non-numeric text or overflow.
        /// </summary>
        void ImportShortNameCounter( XElement elem, IFlowServerObjectSource source ) {
            ServerAppShortNameCounter counter = new ServerAppShortNameCounter(
                elem.Attribute( "AppShortName" ).Value,
                XmlConvert.ToInt32( elem.Attribute( "LastNumber" ).Value )
            );

            source.SaveServerAppShortNameCounter( counter );
        }

        /// <summary>
        /// Reads the named attribute as an enum value, or returns the fallback value when it is missing or cannot be parsed.
        /// </summary>
        private T ImportEnumFallback<T>(XElement elem, XName xname, T fallbackValue) where T : struct, IConvertible
        {
            // The generic constraints admit any value type implementing IConvertible, such as int,
            // so whether T is an enum is checked at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            string valStr = elem.Attribute(xname)?.Value;
            // Enum.TryParse here is case-sensitive and also accepts numeric text, including
            // numbers with no named member; for example "7" parses even when no member has the
            // value 7.
            if (valStr != null && Enum.TryParse(valStr, out T val))
            {
                return val;
            }
            return fallbackValue;
        }

        /// <summary>
        /// Returns the named attribute's value on elem, or null when it is absent; callers use it
        /// for the optional ApplicationPackageId.
        /// </summary>
        private string ImportElementValue(XElement elem, XName xname)
        {
            return elem.Attribute(xname)?.Value;
        }

        /// <summary>
        /// Rebuilds a menu configuration: categories of items, root items outside any category,
        /// role names and a title. Each item may carry an inbox configuration, a workflow entry, or
        /// both, parsed by the two local functions.
        /// </summary>
        private void ImportMenuConfiguration( XElement elem, IMenuConfigurationSource source ) {
            // The local functions capture this, so they can call ParseMultilanguageString for
            // titles, descriptions and templates.
            Func<XElement, SharedInboxConfiguration> parseInboxConfiguration = e => new SharedInboxConfiguration {
                ColorIndex = e.Attribute("ColorIndex") == null ? -1 : Int32.Parse( e.Attribute("ColorIndex").Value ),
                Description = this.ParseMultilanguageString( e.Element("Description") ),
                IconString = e.Attribute("IconString").Value,
                Identifier = Guid.Parse( e.Attribute("Identifier").Value ),
                Sieves = e.Elements( "sieve" ).Select( e2 => new SharedInboxWorkflowSieve {
                    DescriptionTemplate = this.ParseMultilanguageString( e2.Element( "DescriptionTemplate" ) ),
                    FilterExpression = e2.Attribute( "FilterExpression" )?.Value,
                    Identifier =  Guid.Parse( e2.Attribute( "Identifier" ).Value ),
                    ImportanceExpression = e2.Attribute( "ImportanceExpression" )?.Value,
                    StarringExpression = e2.Attribute( "StarringExpression" )?.Value,
                    TimeStampExpression = e2.Attribute( "TimeStampExpression" )?.Value,
                    TitleTemplate = this.ParseMultilanguageString( e2.Element( "TitleTemplate" ) ),
                    Type = ( SieveType )Enum.Parse( typeof( SieveType ), e2.Attribute( "Type" ).Value ),
                    WorkflowIdentity = Guid.Parse( e2.Attribute( "WorkflowIdentity" ).Value )
                } ).ToList(),
                Title = this.ParseMultilanguageString( e.Element("Title") )
            };

            // A workflow item needs HasSwimlanes, ItemIdentifier and ServerObjectIdentifier, and
            // lists the roles allowed to start it as text of role children.
            Func<XElement, SharedFlowMenuWorkflowItem> parseWorkflowItem = e => new SharedFlowMenuWorkflowItem {
                HasSwimlanes = Boolean.Parse( e.Attribute("HasSwimlanes").Value ),
                ItemIdentifier = Guid.Parse( e.Attribute("ItemIdentifier").Value ),
                RolesWhichCanStartWorkflow = e.Elements("role").Select( e2 => e2.Value ).ToList(),
                ServerObjectIdentifier = Guid.Parse( e.Attribute("ServerObjectIdentifier").Value )
            };

            // Same ApplicationPackageId rule as for flow server objects: absent or empty gives
            // Guid.Empty.
            var workflowObjectApplicationPackageId = this.ImportElementValue(elem, "ApplicationPackageId");
            var applicationPackageId = !String.IsNullOrEmpty(workflowObjectApplicationPackageId) ? Guid.Parse(workflowObjectApplicationPackageId) : Guid.Empty;

            SharedFlowMenuConfiguration c = new SharedFlowMenuConfiguration {
                Categories = elem.Elements( "category" ).Select( e => new SharedFlowMenuCategory {
                    Identifier = Guid.Parse( e.Attribute("Identifier").Value ),
                    Items = e.Elements( "item" ).Select( e2 => new SharedDesignerMenuItem {
                        InboxConfigurationOrNull = Monads.Yield( e2.Element("inboxConfiguration") ).Select( parseInboxConfiguration ).FirstOrDefault(),
                        WorkflowItemOrNull = Monads.Yield( e2.Element("workflow") ).Select( parseWorkflowItem ).FirstOrDefault()
                    } ).ToList(),
                    Title = this.ParseMultilanguageString( e.Element("Title") )
                } ).ToList(),
                FolderIdentifier = Guid.Parse( elem.Attribute( "FolderIdentifier" ).Value ),
                Identifier = Guid.Parse( elem.Attribute( "Identifier" ).Value ),
                Name = elem.Attribute( "Name" ).Value,
                Priority = Int32.Parse( elem.Attribute( "Priority" ).Value ),
                DontShowInPortal = Boolean.Parse( elem.Attribute("DontShowInPortal")?.Value ?? "false" ) ,
                DontShowInClient = Boolean.Parse( elem.Attribute("DontShowInClient")?.Value ?? "false" ),
                ApplicationPackageId = applicationPackageId,
                RoleNames = elem.Elements( "role" ).Select( e => e.Value ).ToList(),
                RootItems = elem.Elements( "rootItem" ).Select( e => new SharedDesignerMenuItem {
                    InboxConfigurationOrNull = Monads.Yield( e.Element("inboxConfiguration") ).Select( parseInboxConfiguration ).FirstOrDefault(),
                    WorkflowItemOrNull = Monads.Yield( e.Element("workflow") ).Select( parseWorkflowItem ).FirstOrDefault()
                } ).ToList(),
                Title = this.ParseMultilanguageString( elem.Element( "Title" ) )
            };

            // Insert-or-replace keyed on the configuration lets a re-import overwrite an existing
            // menu.
            source.InsertOrReplaceFlowMenuConfiguration( c );
        }

        /// <summary>
        /// Rebuilds a role tree whose nested role elements become nested Children; Name,
        /// DisplayName and InheritChildren are required on the tree element.
        /// </summary>
        private void ImportRoleTree(XElement elem, IUserSource source) {
            // Declared as null first so the lambda can refer to itself; each role's Children are
            // parsed by the same function at every depth.
            Func<XElement, SharedRole> parseRole = null;
            parseRole = e => new SharedRole {
                Children = e.Elements( "role" ).Select( parseRole ).ToList(),
                DisplayName = e.Attribute( "DisplayName" ).Value,
                Path = e.Attribute( "Path" ).Value
            };

            SharedRoleTree tree = new SharedRoleTree {
                DisplayName = elem.Attribute("DisplayName").Value,
                InheritChildren = Boolean.Parse(elem.Attribute("InheritChildren").Value),
                Name = elem.Attribute("Name").Value,
                Roles = elem.Elements("role").Select( parseRole ).ToList()
            };

            source.SaveRoleTree(tree);
        }

        /// <summary>
        /// Name, Type, Columns, Scope and Value are all required attributes, and Type and Scope
        /// must be names or numbers of their enums.
        /// </summary>
        private void ImportCustomProperty(XElement elem, IUserSource source) {
            var columnsAttributeValue = elem.Attribute("Columns").Value;

            SharedCustomProperty customProperty = new SharedCustomProperty(
                elem.Attribute("Name").Value,
                (SharedCustomPropertyType)Enum.Parse(typeof (SharedCustomPropertyType), elem.Attribute("Type").Value),
                String.IsNullOrEmpty(columnsAttributeValue) ? null : columnsAttributeValue,
                (SharedCustomPropertyScope)Enum.Parse(typeof (SharedCustomPropertyScope), elem.Attribute("Scope").Value),
                elem.Attribute("Value").Value
            );

            // Only drop-down properties have their Columns and Value passed through
            // RestoreSafeStoreValue and then UpgradeValuePre630; other types are saved with the
            // text as read.
            if (customProperty.Type == SharedCustomPropertyType.DropDownList)
            {
                customProperty.Columns = SharedCustomPropertyExtensions.RestoreSafeStoreValue( customProperty.Columns );
                customProperty.Value = SharedCustomPropertyExtensions.RestoreSafeStoreValue( customProperty.Value );
                customProperty.UpgradeValuePre630();
            }

            source.SaveCustomProperty(customProperty);
        }

        /// <summary>
        /// Restores a user with the profile, roles, custom property values and connector
        /// credentials that belong to that login.
        /// </summary>
        private void ImportUserProfile(XElement elem, IUserSource source) {
            var synced = false;
            // TryParse leaves synced false when AdSynced is not a boolean, but the same attribute
            // is parsed again with Boolean.Parse in the constructor call, so a missing or
            // malformed AdSynced still throws.
            bool.TryParse(elem.Attribute("AdSynced").Value, out synced);

            var syncSource = ImportEnumFallback(
                elem: elem,
                xname: "SyncSource",
                fallbackValue: synced ? SharedSyncSource.ActiveDirectory : SharedSyncSource.Manual // if present ignore "AdSynced"
            );

            SharedUserProfile profile = new SharedUserProfile(
                elem.Attribute("Login").Value,
                elem.Attribute("FullName").Value,
                Boolean.Parse( elem.Attribute("Active").Value ),
                (SharedAccessLevel)Enum.Parse(typeof(SharedAccessLevel), elem.Attribute("AccessLevel").Value),
                elem.Attribute("Group").Value,
                (SharedUserType)Enum.Parse(typeof(SharedUserType), elem.Attribute("Type").Value),
                syncSource,
                elem.Attribute("PasswordHash").Value,
                elem.Attribute("Language").Value,
                elem.Attribute( "Culture" )?.Value,
                elem.Attribute( "Email" ).Value,
                Boolean.Parse( elem.Attribute( "AdSynced" ).Value ),
                ParseNullableBool(elem.Attribute("AdAuthenticate")) ?? Boolean.Parse( elem.Attribute( "AdSynced" ).Value ), // backwards compatibility
                Guid.Parse( elem.Attribute( "VersionIdentifier" ).Value ),
                DateTime.Parse( elem.Attribute( "CreationDate" ).Value ),
                DateTime.Parse( elem.Attribute( "LastLogin" ).Value ),
                Int32.Parse( elem.Attribute( "NumberOfLogins" ).Value ) );

            // Every custom property value goes through RestoreSafeStoreValue; drop-down values get
            // a second pass and UpgradeValuePre630.
            List<SharedCustomUserProperty> customProperties = elem.Elements("customProperty").Select( e => {
                int id = Int32.Parse( e.Attribute( "Id" ).Value );
                SharedCustomUserProperty prop = new SharedCustomUserProperty(
                    id,
                    e.Attribute("Name").Value,
                    e.Attribute("Login").Value,
                    (SharedCustomPropertyType)Enum.Parse(typeof(SharedCustomPropertyType), e.Attribute("Type").Value),
                    SharedCustomPropertyExtensions.RestoreSafeStoreValue( e.Attribute("Value").Value )
                );
                if (prop.Type == SharedCustomPropertyType.DropDownList)
                {
                    prop.Value = SharedCustomPropertyExtensions.RestoreSafeStoreValue( prop.Value );
                    prop.UpgradeValuePre630();
                }
                return prop;
            } ).ToList();

            // Each role is built from a child's text as its Path only; the sequence is deferred
            // until SetRoles enumerates it.
            IEnumerable<SharedRole> roles = elem.Elements("role").Select( e => new SharedRole { Path = e.Value } );

            // All setting attributes are optional and become null when absent.
            List<SharedConnectorUserSettings> connectorUserSettings = elem.Elements("connectorUserSetting").Select( e => new SharedConnectorUserSettings(
                e.Attribute("ConnectorInstance")?.Value,
                e.Attribute("Login")?.Value,
                e.Attribute("Username")?.Value,
                e.Attribute( "Password" )?.Value,
                e.Attribute("PasswordEncrypted")?.Value
            ) ).ToList();

            // A setting with a plain Password gets it encrypted into PasswordEncrypted with the
            // ConnectorUserSettings shared secret, and Password is cleared; a setting without one
            // keeps its exported PasswordEncrypted.
            foreach ( var item in connectorUserSettings ) {
                if ( !String.IsNullOrEmpty( item.Password ) ) {
                    item.PasswordEncrypted = Crypto.EncryptStringAES( item.Password, Crypto.GetSharedSecret( Crypto.SharedSecret.ConnectorUserSettings ) );
                    item.Password = null;
                }
            }

            // The imported PasswordHash is stored as it is. Roles, custom properties and connector
            // settings are saved after the user, keyed by the same login.
            source.SaveUserProfile( ServerUser.FromSharedUserProfile( profile ) );
            source.SetRoles( profile.Login, roles );
            source.SaveCustomUserProperties( customProperties );
            source.SaveConnectorUserSettings( connectorUserSettings );
        }

        /// <summary>
        /// Rebuilds a workflow header with its role list, suitcase GUIDs and two lists of connector
        /// instances: run-time and seed.
        /// </summary>
        private void ImportWorkflowHeader(XElement elem, IWorkflowSource source) {
            // Instance name and species use GetAttributeValueOrNull, while InstanceId goes through
            // ParseNullableGuid, so an empty id gives null and malformed text throws.
            var runTimeInstances = elem.Elements( "runTimeConnectorInstance" ).Select( e => new SharedConnectorInstance {
                InstanceName = e.GetAttributeValueOrNull( "InstanceName" ),
                InstanceId = ParseNullableGuid( e.Attribute( "InstanceId" ) ),
                Species = e.GetAttributeValueOrNull( "Species" )
            } ).ToList();
            var seedInstances = elem.Elements( "seedConnectorInstance" ).Select( e => new SharedConnectorInstance {
                InstanceName = e.GetAttributeValueOrNull( "InstanceName" ),
                InstanceId = ParseNullableGuid( e.Attribute( "InstanceId" ) ),
                Species = e.GetAttributeValueOrNull( "Species" )
            } ).ToList();
            // The header reads its attributes through the GetAttributeValueOr extension methods
            // rather than required .Value access; CanBeStartedWithoutParameters is given an
            // explicit default of true.
            SharedDesignerWorkflowHeader header = new SharedDesignerWorkflowHeader(
                elem.GetAttributeValueOrTypeDefault<Guid>( "Identity" ),
                elem.GetAttributeValueOrTypeDefault<Guid>( "Version" ),
                elem.GetAttributeValueOrTypeDefault<Guid>( "SeedWorkflowVersionOrEmpty" ),
                elem.GetAttributeValueOrNull( "SeedKeyName" ),
                elem.Elements( "role" ).Select( e => e.Value ).ToList(),
                elem.GetAttributeValueOrTypeDefault<Boolean>( "HasSwimlanes" ),
                elem.GetAttributeValueOrDefault<bool>( "CanBeStartedWithoutParameters", true ),
                elem.Elements( "suitcase" ).Select( e => Guid.Parse( e.Value ) ).ToList(),
                elem.GetAttributeValueOrTypeDefault<bool>( "StartsInOfflineLane" ),
                elem.GetAttributeValueOrTypeDefault<bool>( "StartsInMachineLane" ),
                elem.GetAttributeValueOrNull( "WorkflowName" ),
                elem.GetAttributeValueOrNull( "StartParametersSchemaVariable" ),
                elem.GetAttributeValueOrNull( "OutputVariableCollectionSchemaVariable" ),
                elem.GetAttributeValueOrTypeDefault<SharedPredefinedWorkflowInput>( "PredefinedWorkflowInput" ),
                elem.GetAttributeValueOrTypeDefault<SharedWorkflowOutputType>( "WorkflowOutputType" ),
                elem.GetAttributeValueOrTypeDefault<bool>( "UseSQLiteTables" ),
                elem.GetAttributeValueOrTypeDefault<Guid>("ApplicationPackageId"),
                runTimeInstances,
                seedInstances
            );
            source.InsertOrReplaceWorkflowHeader( header );
        }

        /// <summary>
        /// A publication pairs a workflow Identity with the Version that is published, and both
        /// must be valid GUIDs.
        /// </summary>
        private void ImportWorkflowPublication(XElement elem, IWorkflowSource source) {
            ServerWorkflowPublication publication = new ServerWorkflowPublication {
                Identity = Guid.Parse( elem.Attribute("Identity").Value ),
                Version = Guid.Parse( elem.Attribute("Version").Value )
            };
            source.InsertOrReplaceWorkflowPublication(publication);
        }

        /// <summary>
        /// Only the MigrationIdentifier and Name of a migration are restored; both are required.
        /// </summary>
        private void ImportMigrations(XElement elem, IMigrationSource source) {
            ServerMigration migration = new ServerMigration {
                MigrationIdentifier = Guid.Parse( elem.Attribute("MigrationIdentifier").Value ),
                Name = elem.Attribute("Name").Value
            };

            source.SaveMigration(migration);
        }
        
        /// <summary>
        /// Deserializes the element with BcSerializer into a list of application packages and
        /// passes each to InsertOrReplaceApplicationPackage in list order.
        /// </summary>
        private void ImportApplicationPackageSource( XElement elem, IApplicationPackageSource applicationPackageSource ) {
            BcSerializer
                .DeserializeFromXElement<List<ServerApplicationPackage>>( elem )
                .ForEach( applicationPackageSource.InsertOrReplaceApplicationPackage );
        }

        /// <summary>
        /// Builds a multilanguage string with a new translation list. Because elem.Elements is
        /// called directly, elem must not be null, so the Title, TaskName, Description and template
        /// children are required wherever this is used.
        /// </summary>
        SharedMultilanguageString ParseMultilanguageString( XElement elem ) {
            return new SharedMultilanguageString {
                Translations = elem.Elements( "translation" ).Select( e =>
                    new SharedTranslation {
                        LanguageCode = e.Attribute("LanguageCode").Value,
                        Value = e.Attribute("Value").Value
                    } 
                ).ToList()
            };
        }
    }
}
