/*
 * Builds one XML snapshot of a server's stored data by reading each data source behind an
 * IServerDataSource and turning its records into XElements under a single "sourceData" root.
 * ExportSources is the only public entry point, and it passes the results of many private iterator
 * methods as content to one XElement constructor. LINQ to XML enumerates those sequences while it
 * builds the element, so the reads against the data sources happen during that constructor call,
 * in argument order. The one piece of shared state is the XmlCleaner instance, through which most
 * attributes and simple child elements are built. Multilanguage strings and public property lists
 * are turned into nested elements by two helpers that several exporters call.
 */
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Sources = ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.Export
{
    /// <summary>
    /// Holds no per-call state, so one instance can run ExportSources repeatedly; the output
    /// depends only on what the passed data source returns at that moment.
    /// </summary>
    public class SourceExporter
    {
        /// <summary>
        /// Shared helper that builds attributes and simple elements for every exporter except the
        /// application package JSON export; the exporters do not format or null-check values
        /// themselves but leave that to this object.
        /// </summary>
        private readonly XmlCleaner Clean = new XmlCleaner();

        /// <summary>
        /// Produces the complete export tree; any exception thrown by a data source query surfaces
        /// from this call, because the private exporters are lazy iterators and only run when this
        /// constructor enumerates them.
        /// </summary>
        public XElement ExportSources(IServerDataSource source)
        {
            // Child order in the output follows this argument order, so connector data comes first
            // and external providers last. ApplicationPackageSource is passed twice, once for the
            // JSON package list and once for its folder records, which are exported as separate
            // sibling elements.
            return new XElement("sourceData",
                ExportConnectorSource(source.ConnectorSource),
                ExportEnvironmentConfigurationSource(source.EnvironmentConfigurationSource),
                ExportEventSource(source.EventSource),
                ExportExecutionSource(source.ExecutionSource),
                ExportFlowServerObjectSource(source.FlowServerObjectSource),
                ExportMenuConfigurationSource(source.MenuConfigurationSource),
                ExportProcessSource(source.ProcessSource),
                ExportAdSyncSource(source.AdSyncSource),
                ExportUserSource(source.UserSource),
                ExportDeviceSource(source.DeviceSource),
                ExportOpenIdSource(source.OpenIdConfigurationSource),
                ExportWorkflowSource(source.WorkflowSource),
                ExportMigrationSource(source.MigrationSource),
                ExportApplicationPackageSource(source.ApplicationPackageSource),
                ExportApplicationPackageFolderSource(source.ApplicationPackageSource),
                ExportSessionSource(source.SessionSource),
                ExportHelpRequestSource(source.HelpRequestSource),
                ExportExternalProviderSource(source.ExternalProvidersSource)
            );
        }

        /// <summary>
        /// Emits one "externalProvider" element per provider returned by the source; an empty
        /// source adds nothing to the root.
        /// </summary>
        private IEnumerable<XElement> ExportExternalProviderSource(Sources.IExternalProviderSource source)
        {
            foreach (var externalProvider in source.GetExternalProviders())
            {
                var el = new XElement("externalProvider",
                    Clean.NullableAttribute("Id", externalProvider.Id),
                    Clean.NullableAttribute("Name", externalProvider.Name),
                    Clean.NullableAttribute("AuthorizationURL", externalProvider.AuthorizationURL)
                );
                // Scopes is used without a null check, so a provider must supply a collection,
                // possibly empty; each scope becomes a "scope" child with Id and Name.
                externalProvider.Scopes.ForEach(kv => el.Add(new XElement("scope",
                    Clean.NullableAttribute("Id",kv.Id),
                    Clean.NullableAttribute("Name",kv.Name))));

                yield return el;
            }
        }

        /// <summary>
        /// Emits one flat "helpRequest" element per request, with every field written as an
        /// attribute and no child elements.
        /// </summary>
        private IEnumerable<XElement> ExportHelpRequestSource(Sources.IHelpRequestSource source)
        {
            foreach (var helpRequest in source.GetHelpRequests())
            {
                // Status and TimeStamp are handed to the cleaner as they are, so their text form
                // is whatever NullableAttribute produces for those types.
                yield return new XElement("helpRequest",
                    Clean.NullableAttribute("Id", helpRequest.Id),
                    Clean.NullableAttribute("Login", helpRequest.Login),
                    Clean.NullableAttribute("ExecutionId", helpRequest.ExecutionId),
                    Clean.NullableAttribute("HandoverId", helpRequest.HandoverId),
                    Clean.NullableAttribute("Workflow", helpRequest.Workflow),
                    Clean.NullableAttribute("WorkflowVersion", helpRequest.WorkflowVersion),
                    Clean.NullableAttribute("ProcessIdentity", helpRequest.ProcessIdentity),
                    Clean.NullableAttribute("TimeStamp", helpRequest.TimeStamp),
                    Clean.NullableAttribute("RequestComment", helpRequest.RequestComment),
                    Clean.NullableAttribute("ResponseComment", helpRequest.ResponseComment),
                    Clean.NullableAttribute("DeliverableExecution", helpRequest.DeliverableExecution),
                    Clean.NullableAttribute("Status", helpRequest.Status),
                    Clean.NullableAttribute("LanguageCode", helpRequest.LanguageCode),
                    Clean.NullableAttribute("ErrorMessage", helpRequest.ErrorMessage),
                    Clean.NullableAttribute("InstanceName", helpRequest.InstanceName),
                    Clean.NullableAttribute("TransactionName", helpRequest.TransactionName)
                );
            }
        }

        /// <summary>
        /// Writes all "session" elements first and then all "sitting" elements, so both groups
        /// appear as siblings in that order within the root.
        /// </summary>
        private IEnumerable<XElement> ExportSessionSource(Sources.ISessionSource source)
        {
            // A session element stores the key of its active sitting only as an attribute; the
            // sitting itself is written in the second loop below.
            foreach (var session in source.GetSessions())
            {
                yield return new XElement("session",
                    Clean.NullableAttribute("Login", session.Login),
                    Clean.NullableAttribute("SessionKey", session.SessionKey),
                    Clean.NullableAttribute("ActiveSittingKey", session.ActiveSittingKey));
            }

            // Each sitting repeats the attributes of its owning session in a nested "Session"
            // element, so sitting.Session must be non-null or this loop throws while the root is
            // being built.
            foreach (var sitting in source.GetSittings())
            {
                yield return new XElement("sitting",
                    Clean.NullableAttribute("DeviceToken", sitting.DeviceToken),
                    Clean.NullableAttribute("SittingKey", sitting.SittingKey),
                    Clean.NullableAttribute("DeviceId", sitting.DeviceId),
                    Clean.NullableAttribute("OperatingSystem", sitting.OperatingSystem),
                    Clean.NullableAttribute("TimestampUtc", sitting.TimestampUtc),
                    new XElement("Session",
                        Clean.NullableAttribute("Login", sitting.Session.Login),
                        Clean.NullableAttribute("SessionKey", sitting.Session.SessionKey),
                        Clean.NullableAttribute("ActiveSittingKey", sitting.Session.ActiveSittingKey)));
            }
        }

        /// <summary>
        /// Exports three groups in fixed order: connector configurations, then connectors, then
        /// connector services together with their configuration keys.
        /// </summary>
        private IEnumerable<XElement> ExportConnectorSource(Sources.IConnectorSource source)
		{
			// A configuration element carries scalar settings as attributes and its key/value
			// settings as repeated child elements.
			foreach (var connectorConfig in source.GetConnectorConfigurations())
			{
				var el = new XElement("connectorConfiguration",
					Clean.NullableAttribute("Id", connectorConfig.Id),
					Clean.NullableAttribute("ConnectorServiceName", connectorConfig.ConnectorServiceName),
					Clean.NullableAttribute("ConnectorService", connectorConfig.ConnectorService),
					Clean.NullableAttribute("RequiresAuthentication", connectorConfig.RequiresAuthentication),
					Clean.NullableAttribute("Name", connectorConfig.Name),
					Clean.NullableAttribute("Species", connectorConfig.Species),
					Clean.NullableAttribute("ClientAuthDefinitionType", connectorConfig.ClientAuthDefinitionType)
				);
				// Configuration is dereferenced directly, so it must be non-null; each pair
				// becomes a "configuration" child with Key and Value attributes, in the
				// collection's own order.
				connectorConfig.Configuration.ForEach(kv =>
					el.Add(new XElement("configuration",
						Clean.NullableAttribute("Key", kv.Key),
						Clean.NullableAttribute("Value", kv.Value))));

				// ClientAuthDefinition is optional here: the null-conditional skips the whole
				// block when it is null, so no "authDefinition" children appear.
				connectorConfig.ClientAuthDefinition?.ForEach(kv =>
					el.Add(new XElement("authDefinition",
						Clean.NullableAttribute("Key", kv.Key),
						Clean.NullableAttribute("Value", kv.Value))));

				yield return el;
			}

			// Connectors use the same child layout as configurations, "configuration" and optional
			// "authDefinition", but a different attribute set, including Description in place of
			// ConnectorServiceName.
			foreach (var connector in source.GetConnectors())
			{
				var el = new XElement("connector",
					Clean.NullableAttribute("Id", connector.Id),
					Clean.NullableAttribute("Name", connector.Name),
					Clean.NullableAttribute("Species", connector.Species),
					Clean.NullableAttribute("Description", connector.Description),
					Clean.NullableAttribute("ConnectorService", connector.ConnectorService),
					Clean.NullableAttribute("RequiresAuthentication", connector.RequiresAuthentication),
					Clean.NullableAttribute("ClientAuthDefinitionType", connector.ClientAuthDefinitionType)
				);
				connector.Configuration.ForEach(kv =>
					el.Add(new XElement("configuration",
						Clean.NullableAttribute("Key", kv.Key),
						Clean.NullableAttribute("Value", kv.Value))));

				connector.ClientAuthDefinition?.ForEach(kv =>
					el.Add(new XElement("authDefinition",
						Clean.NullableAttribute("Key", kv.Key),
						Clean.NullableAttribute("Value", kv.Value))));

				yield return el;
			}

			// For every connector service, its configuration keys are looked up by the service Id
			// with one extra source query per service.
			foreach (var conn in source.GetConnectorServices())
			{
				var el = new XElement("connectorService",
					Clean.NullableAttribute("Id", conn.Id),
					Clean.NullableAttribute("DisplayName", conn.DisplayName),
					Clean.NullableAttribute("Description", conn.Description),
					Clean.NullableAttribute("Species", conn.Species),
					Clean.NullableAttribute("CanTestCredentials", conn.CanTestCredentials),
					Clean.NullableAttribute("MetadataEndpoint", conn.MetadataEndpoint),
					Clean.NullableAttribute("ExecutionEndpoint", conn.ExecutionEndpoint),
					Clean.NullableAttribute("ConfigurationEndpoint", conn.ConfigurationEndpoint),
					Clean.NullableAttribute("MiscellaneousEndpoint", conn.MiscellaneousEndpoint),
					Clean.NullableAttribute("DesignEndpoint", conn.DesignEndpoint),
					Clean.NullableAttribute("LastContact", conn.LastContact),
					Clean.NullableAttribute("Version", conn.Version),
					Clean.NullableAttribute("IsLocalService", conn.IsLocalService),
					Clean.NullableAttribute("ServicePublicKey", conn.ServicePublicKey),
					Clean.NullableAttribute("PublicKey", conn.PublicKey),
					Clean.NullableAttribute("IPCNamedPipe", conn.IPCNamedPipe),
					Clean.NullableAttribute("SupportsOutOfProcessManagement", conn.SupportsOutOfProcessManagement),
					Clean.NullableAttribute("SupportsDesignChannel", conn.SupportsDesignChannel),
					Clean.NullableAttribute("PrivateKey", conn.PrivateKey));

				// Keys are yielded as siblings in the root and not as children of the service
				// element; for a service with two keys, the output reads key, key, then the
				// service.
				foreach (var key in source.GetConnectorConfigurationKeys(conn.Id))
				{
					var keyel = new XElement("connectorConfigurationKey",
						Clean.NullableAttribute("Id", key.Id),
						Clean.NullableAttribute("ParentId", key.ParentId),
						Clean.NullableAttribute("ConnectorService", key.ConnectorService),
						Clean.NullableAttribute("Type", key.Type),
						Clean.NullableAttribute("DisplayName", key.DisplayName),
						Clean.NullableAttribute("Optional", key.Optional),
						Clean.NullableAttribute("Order", key.Order),
						Clean.NullableAttribute("DefaultValue", key.DefaultValue));

					// AllowedValues must be non-null; each entry becomes an "allowedValues" child
					// of the key element, not of the service.
					key.AllowedValues.ForEach(kv => keyel.Add(new XElement("allowedValues",
						Clean.NullableAttribute("Key", kv.Key),
						Clean.NullableAttribute("Value", kv.Value))));

					// Yielded before the service element, which is still being held in el at this
					// point.
					yield return keyel;
				}

				// The service element comes after its keys, so a reader relying on document order
				// sees the keys of a service before the service itself.
				yield return el;
			}
		}

		/// <summary>
		/// Exports languages, logos and themes as three consecutive groups of sibling elements, in
		/// that order.
		/// </summary>
		private IEnumerable<XElement> ExportEnvironmentConfigurationSource(Sources.IEnvironmentConfigurationSource source)
		{
			// Each language becomes a flat element with only Name and Code attributes.
			foreach (var language in source.GetLanguages())
			{
				yield return new XElement("language",
					Clean.NullableAttribute("Name", language.Name),
					Clean.NullableAttribute("Code", language.Code)
				);
			}

			// Logo Data is passed to the cleaner as it is, so its text form in the attribute
			// depends on NullableAttribute.
			foreach (var logo in source.GetLogos())
			{
				yield return new XElement("logo",
					Clean.NullableAttribute("Identifier", logo.Identifier),
					Clean.NullableAttribute("FileName", logo.FileName),
					Clean.NullableAttribute("Data", logo.Data),
					Clean.NullableAttribute("FileServerName", logo.FileServerName)
				);
			}

			// Scalar theme colours are attributes, while the open-ended ColorHexCodes list becomes
			// repeated child elements.
			foreach (var theme in source.GetThemes())
			{
				var el = new XElement("theme",
					Clean.NullableAttribute("Identifier", theme.Identifier),
					Clean.NullableAttribute("Name", theme.Name),
					Clean.NullableAttribute("IsDefault", theme.IsDefault),
					Clean.NullableAttribute("ColorHexCodeBanner", theme.ColorHexCodeBanner),
					Clean.NullableAttribute("ColorHexCodeHeader", theme.ColorHexCodeHeader),
					Clean.NullableAttribute("ColorHexCodeButton", theme.ColorHexCodeButton),
					Clean.NullableAttribute("IsActive", theme.IsActive)
				);

				// Each code becomes the text content of its own "ColorHexCodes" element; a theme
				// with three codes gets three such children in list order. The list must be
				// non-null.
				theme.ColorHexCodes.ForEach(p => el.Add(new XElement("ColorHexCodes", p)));

				yield return el;
			}
		}

		/// <summary>
		/// Exports event configurations first, followed by stored events.
		/// </summary>
		private IEnumerable<XElement> ExportEventSource(Sources.IEventSource source)
		{
			// One "eventConfiguration" element per configuration, linking an event name to a
			// workflow version, a login and start parameters.
			foreach (var eventConf in source.GetEventConfigurations())
			{
				yield return new XElement("eventConfiguration",
					Clean.NullableAttribute("EventName", eventConf.EventName),
					Clean.NullableAttribute("WorkflowVersionIdentifier", eventConf.WorkflowVersionIdentifier),
					Clean.NullableAttribute("Login", eventConf.Login),
					Clean.NullableAttribute("StartParameters", eventConf.StartParameters)
				);
			}

			// Events are read once per status and concatenated in the order Failed, Processed,
			// New, Processing, so the output is grouped by status in that order rather than by
			// time. Only events returned for these four statuses are exported.
			foreach (var eventsource in source.GetEvents(Flow.Communication.DC.Administration.SharedEvent.EventStatus.Failed)
				.Concat(source.GetEvents(Flow.Communication.DC.Administration.SharedEvent.EventStatus.Processed))
				.Concat(source.GetEvents(Flow.Communication.DC.Administration.SharedEvent.EventStatus.New))
				.Concat(source.GetEvents(Flow.Communication.DC.Administration.SharedEvent.EventStatus.Processing)))
			{
				yield return new XElement("event", 
					Clean.NullableAttribute("Id", eventsource.Id), 
					Clean.NullableAttribute("EventName", eventsource.EventName), 
					Clean.NullableAttribute("Status", eventsource.Status), 
					Clean.NullableAttribute("Timestamp", eventsource.Timestamp), 
					Clean.NullableAttribute("Data", eventsource.Data), 
					Clean.NullableAttribute("Error", eventsource.Error)
				);
			}
		}

		/// <summary>
		/// Exports every execution returned by GetExecutions(true), together with its handover
		/// roles and, when present, its received-execution flag.
		/// </summary>
		private IEnumerable<XElement> ExportExecutionSource(Sources.IExecutionSource source)
		{
			// Two extra source queries run per execution, one for roles and one for the received
			// execution, so the number of queries grows with the number of executions.
			foreach (var execution in source.GetExecutions(true))
			{
				// Roles are looked up by the execution's handover identity, not by its execution
				// identity.
				var roles = source.GetHandoverRoles(execution.HandoverIdentity, true);

				// May be null; in that case the ReceivedExecution child is simply left out.
				var receivedExecution = source.GetReceivedExecutionOrNull(execution.ExecutionIdentity) ;
				
				// Title and TaskName are always written as elements, with no translation children
				// when the string is null. Roles are wrapped in one "roles" element, which is
				// empty when there are none. A Pending status is written as Unsolved, so Pending
				// never appears in the output; any other status is written unchanged.
				// PackedPublicProperties is written twice, as child element text and as an
				// attribute.
				var e = new XElement("execution",
					new XElement("PackedPublicProperties", execution.PackedPublicProperties),
					new XElement("Title", SerializeMultilanguageString(execution.Title)),
					new XElement("TaskName", SerializeMultilanguageString(execution.TaskName)),
					new XElement("roles", roles.Select(r => Clean.XElement("role", r.Role))),

					Clean.NullableAttribute("Status",
						execution.Status == Flow.Communication.DC.SharedExecutionStatus.Pending
							? Flow.Communication.DC.SharedExecutionStatus.Unsolved
							: execution.Status),
					Clean.NullableAttribute("ExecutionGroupKey", execution.ExecutionGroupKey),
					Clean.NullableAttribute("ExecutionIdentity", execution.ExecutionIdentity),
					Clean.NullableAttribute("FileName", execution.FileName),
					Clean.NullableAttribute("HandoverIdentity", execution.HandoverIdentity),
					Clean.NullableAttribute("CreationDate", execution.CreationDate),
					Clean.NullableAttribute("PickUpDate", execution.PickUpDate),
					Clean.NullableAttribute("LastUser", execution.LastUser),
					Clean.NullableAttribute("LastUserFullName", execution.LastUserFullName),
					Clean.NullableAttribute("PeggedUser", execution.PeggedUser),
					Clean.NullableAttribute("ProcessIdentity", execution.ProcessIdentity),
					Clean.NullableAttribute("PackedPublicProperties", execution.PackedPublicProperties),
					Clean.NullableAttribute("ReservedBy", execution.ReservedBy),
					Clean.NullableAttribute("WorkflowIdentity", execution.WorkflowIdentity),
					Clean.NullableAttribute("CalculatedProcessIdentity", execution.CalculatedProcessIdentity),
					Clean.NullableAttribute("FinishDate", execution.FinishDate),
					Clean.NullableAttribute("WorkflowVersion", execution.WorkflowVersion)
				);
				// Adds a child carrying HasCompletedMachineSequence only for executions that have
				// a received-execution record.
				if (receivedExecution != null)
					e.Add(new XElement("ReceivedExecution", 
						Clean.NullableAttribute("HasCompletedMachineSequence", receivedExecution.HasCompletedMachineSequence)));

				yield return e;
			}
		}

		/// <summary>
		/// Exports six groups in order: folders, server objects, object versions, distributed
		/// versions, short-name counters and schedule configurations.
		/// </summary>
		private IEnumerable<XElement> ExportFlowServerObjectSource(Sources.IFlowServerObjectSource source)
		{
			// Folders are written flat; the hierarchy is kept only through the
			// ParentIdentifierOrEmptyGuid attribute.
			foreach (var folder in source.GetFlowServerFolders(true))
			{
				yield return new XElement("flowServerFolder",
					Clean.NullableAttribute("Identifier", folder.Identifier),
					Clean.NullableAttribute("Name", folder.Name),
					Clean.NullableAttribute("SubscriptionLinkOrNull", folder.SubscriptionLinkOrNull),
					Clean.NullableAttribute("ParentIdentifierOrEmptyGuid", folder.ParentIdentifierOrEmptyGuid)
				);
			}

			// Each server object becomes a "flowServerObject" element holding exactly one
			// "Metadata" child.
			foreach (var serverObject in source.GetFlowServerObjects(true))
			{
				var i = new XElement("flowServerObject",
					Clean.NullableAttribute("Identifier", serverObject.Identifier),
					Clean.NullableAttribute("ApplicationPackageId", serverObject.ApplicationPackageId));

				// Built before the Metadata element so it can be placed inside it; this returns a
				// "public_properties" element even when the list is empty.
				var props = ExportPublicProperties(serverObject.Metadata.PublicProperties);

				// Metadata must be non-null. The public_properties element is passed in the middle
				// of the attribute list, but LINQ to XML keeps attributes and child nodes
				// separate, so the position does not change the attributes.
				var meta = new XElement("Metadata",
					Clean.NullableAttribute("Deleted", serverObject.Metadata.Deleted),
					Clean.NullableAttribute("FolderIdentifier", serverObject.Metadata.FolderIdentifier),
					Clean.NullableAttribute("Name", serverObject.Metadata.Name), props,
					Clean.NullableAttribute("Type", serverObject.Metadata.Type),
					Clean.NullableAttribute("PredefinedWorkflowInput", serverObject.Metadata.PredefinedWorkflowInput),
					Clean.NullableAttribute("WorkflowOutputType", serverObject.Metadata.WorkflowOutputType)
				);

				// ApplicationMetaData pairs are appended after public_properties as "metaData"
				// children of Metadata, not of the object element.
				serverObject.Metadata.ApplicationMetaData.ForEach(kv => meta.Add(new XElement("metaData",
					Clean.NullableAttribute("Key", kv.Key),
					Clean.NullableAttribute("Value", kv.Value)
				)));

				// Attached last, so the object element carries its own two attributes followed by
				// the single Metadata child.
				i.Add(meta);

				yield return i;
			}

			// Each version element lists its dependencies and its key/value metadata as children
			// after the attributes.
			foreach (var versionObject in source.GetFlowServerObjectVersions(true))
			{
				var el = new XElement("flowServerObjectVersion",
					Clean.NullableAttribute("CheckInTime", versionObject.CheckInTime),
					Clean.NullableAttribute("CheckInUser", versionObject.CheckInUser),
					Clean.NullableAttribute("CommittMessageOrNull", versionObject.CommittMessageOrNull),
					Clean.NullableAttribute("IsActiveVersion", versionObject.IsActiveVersion),
					Clean.NullableAttribute("PublishMessageOrNull", versionObject.PublishMessageOrNull),
					Clean.NullableAttribute("ServerObjectIdentifier", versionObject.ServerObjectIdentifier),
					Clean.NullableAttribute("SourceVersionIdentityOrEmpty", versionObject.SourceVersionIdentityOrEmpty),
					Clean.NullableAttribute("State", versionObject.State),
					Clean.NullableAttribute("VersionIdentifier", versionObject.VersionIdentifier),
					Clean.NullableAttribute("VersionNumber", versionObject.VersionNumber),
					Clean.NullableAttribute("Errors", versionObject.Errors),
					Clean.NullableAttribute("DataIdentifier", versionObject.DataIdentifier)
				);

				// Each dependency becomes the text of a "dependency" element; VersionDependencies
				// must be non-null.
				versionObject.VersionDependencies.ForEach(d => el.Add(new XElement("dependency", d)));

				// Version metadata uses the same "metaData" Key/Value layout as object metadata.
				versionObject.VersionMetaData.ForEach(kv => el.Add(new XElement("metaData",
					Clean.NullableAttribute("Key", kv.Key),
					Clean.NullableAttribute("Value", kv.Value))));

				yield return el;
			}

            // Distributed versions use the upper-case element name "DISTRIBUTED_VERSION_SOURCE",
            // unlike the camel-case names used elsewhere in this method.
            foreach (var versionObject in source.GetDistributedVersions())
            {
                yield return new XElement("DISTRIBUTED_VERSION_SOURCE",
                    Clean.NullableAttribute("VersionIdentifier", versionObject.VersionIdentifier),
                    Clean.NullableAttribute("ServerObjectIdentifier", versionObject.ServerObjectIdentifier),
                    Clean.NullableAttribute("Comment", versionObject.Comment),
                    Clean.NullableAttribute("When", versionObject.When),
                    Clean.NullableAttribute("OriginVersionNumber", versionObject.OriginVersionNumber),
                    Clean.NullableAttribute("VersionDataSavedOnDisc", versionObject.VersionDataSavedOnDisc)
                );
            }

			// Stores the last number used for each app short name as a flat element.
			foreach (var shortnameCounter in source.GetServerAppShortNameCounters())
			{
				yield return new XElement("shortNameCounter",
					Clean.NullableAttribute("AppShortName", shortnameCounter.AppShortName),
					Clean.NullableAttribute("LastNumber", shortnameCounter.LastNumber)
				);
			}

			// Each schedule is one flat element; start and end times are written with their
			// separate time-zone attributes, and End is written whether or not HasEnd is set.
			foreach (var sched in source.GetScheduleConfigurations())
			{
				yield return new XElement("workflowScheduleConfiguration",
					Clean.NullableAttribute("ServerObjectIdentifier", sched.ServerObjectIdentifier),
					Clean.NullableAttribute("MachineUser", sched.MachineUser),
					Clean.NullableAttribute("RepeatInterval", sched.RepeatInterval),
					Clean.NullableAttribute("Start", sched.Start),
					Clean.NullableAttribute("StartTz", sched.StartTz),
					Clean.NullableAttribute("HasEnd", sched.HasEnd),
					Clean.NullableAttribute("End", sched.End),
					Clean.NullableAttribute("EndTz", sched.EndTz),
					Clean.NullableAttribute("Enable", sched.Enable),
					Clean.NullableAttribute("Status", sched.Status)
				);
			}
		}

		/// <summary>
		/// Exports menu configurations as nested trees: menu, then categories, then items, plus the
		/// menu's roles and root items. The two local functions below are shared by category items
		/// and root items.
		/// </summary>
		private IEnumerable<XElement> ExportMenuConfigurationSource(Sources.IMenuConfigurationSource source)
		{
			// Turns an inbox configuration into an element holding Description and Title
			// translations and one "sieve" child per entry in Sieves, which must be non-null.
			Func<Flow.Communication.DC.SharedInboxConfiguration, XElement> serializeInboxConfiguration = conf =>
			{
				var el = new XElement("inboxConfiguration",
					Clean.NullableAttribute("ColorIndex", conf.ColorIndex),
					new XElement("Description", SerializeMultilanguageString(conf.Description)),
					Clean.NullableAttribute("IconString", conf.IconString),
					Clean.NullableAttribute("Identifier", conf.Identifier),
					new XElement("Title", SerializeMultilanguageString(conf.Title))
				);
				conf.Sieves.ForEach(s => el.Add(new XElement("sieve",
					Clean.NullableAttribute("StarringExpression", s.StarringExpression),
					Clean.NullableAttribute("TimeStampExpression", s.TimeStampExpression),
					Clean.NullableAttribute("FilterExpression", s.FilterExpression),
					Clean.NullableAttribute("ImportanceExpression", s.ImportanceExpression),
					Clean.NullableAttribute("Type", s.Type),
					Clean.NullableAttribute("Identifier", s.Identifier),
					Clean.NullableAttribute("WorkflowIdentity", s.WorkflowIdentity),
					new XElement("TitleTemplate", SerializeMultilanguageString(s.TitleTemplate)),
					new XElement("DescriptionTemplate", SerializeMultilanguageString(s.DescriptionTemplate)))));
				return el;
			};

			// Turns a workflow menu item into a "workflow" element whose "role" children list the
			// roles allowed to start it.
			Func<Flow.Communication.DC.MenuConfiguration.SharedFlowMenuWorkflowItem, XElement>
				serializeWorkflowItem = wf =>
				{
					var el = new XElement("workflow",
						Clean.NullableAttribute("HasSwimlanes", wf.HasSwimlanes),
						Clean.NullableAttribute("ItemIdentifier", wf.ItemIdentifier),
						Clean.NullableAttribute("ServerObjectIdentifier", wf.ServerObjectIdentifier));
					// A null role list is skipped by the null-conditional, which leaves the
					// workflow element without role children.
					wf.RolesWhichCanStartWorkflow?.ForEach(r => el.Add(Clean.XElement("role", r)));
					return el;
				};

			// One "menuConfiguration" element per menu; Title is written as an element with
			// translation children.
			foreach (var menu in source.GetFlowMenuConfigurations())
			{
				var el = new XElement("menuConfiguration",
					Clean.NullableAttribute("FolderIdentifier", menu.FolderIdentifier),
					Clean.NullableAttribute("Identifier", menu.Identifier),
					Clean.NullableAttribute("Name", menu.Name),
					Clean.NullableAttribute("Priority", menu.Priority),
					Clean.NullableAttribute("DontShowInClient", menu.DontShowInClient),
					Clean.NullableAttribute("DontShowInPortal", menu.DontShowInPortal),
					Clean.NullableAttribute("ApplicationPackageId", menu.ApplicationPackageId),
					new XElement("Title", SerializeMultilanguageString(menu.Title))
				);
				// Categories must be non-null; each becomes a "category" child with its own Title
				// and the items built below.
				menu.Categories.ForEach(c =>
				{
					var cat = new XElement("category",
						Clean.NullableAttribute("Identifier", c.Identifier),
						new XElement("Title", SerializeMultilanguageString(c.Title))
					);
					// An item may hold an inbox configuration, a workflow item, both or neither;
					// each non-null part is added as its own child, and an item with neither keeps
					// only its ItemIdentifier.
					c.Items.ForEach(i =>
					{
						var p = new XElement("item", Clean.NullableAttribute("ItemIdentifier", i.ItemIdentifier));
						// Checked before calling the local function, because that function reads
						// conf's members without a null check.
						if (i.InboxConfigurationOrNull != null)
							p.Add(serializeInboxConfiguration(i.InboxConfigurationOrNull));
						if (i.WorkflowItemOrNull != null)
							p.Add(serializeWorkflowItem(i.WorkflowItemOrNull));
						cat.Add(p);
					});
					el.Add(cat);
				});
				// Role names are added after all categories, so in the output they follow the
				// category elements.
				menu.RoleNames.ForEach(r => el.Add(Clean.XElement("role", r)));
				// Root items are built the same way as category items but named "rootItem" and
				// attached directly to the menu, after the roles.
				menu.RootItems.ForEach(i =>
				{
					var c = new XElement("rootItem", Clean.NullableAttribute("ItemIdentifier", i.ItemIdentifier));
					if (i.InboxConfigurationOrNull != null)
						c.Add(serializeInboxConfiguration(i.InboxConfigurationOrNull));
					if (i.WorkflowItemOrNull != null)
						c.Add(serializeWorkflowItem(i.WorkflowItemOrNull));
					el.Add(c);
				});

				yield return el;
			}
		}

		/// <summary>
		/// Each process becomes a "process" element with one "participant" child per participant
		/// login.
		/// </summary>
		private IEnumerable<XElement> ExportProcessSource(Sources.IProcessSource source)
		{
			foreach (var process in source.GetProcesses())
			{
				var el = new XElement("process", 
					Clean.NullableAttribute("ProcessIdentity", process.ProcessIdentity), 
					Clean.NullableAttribute("StartedByLogin", process.StartedByLogin), 
					Clean.NullableAttribute("StartedBySitting", process.StartedBySitting), 
					Clean.NullableAttribute("WorkflowVersion", process.WorkflowVersion), 
					Clean.NullableAttribute("CalculatedProcessIdentity", process.CalculatedProcessIdentity)
				);

				// ParticipantLogins must be non-null; its order is kept in the output.
				process.ParticipantLogins.ForEach(p => el.Add(Clean.XElement("participant", p)));

				yield return el;
			}
		}

		/// <summary>
		/// Always yields exactly one "syncConfigs" element, even when no sync settings exist;
		/// everything found is nested inside it.
		/// </summary>
		private IEnumerable<XElement> ExportAdSyncSource(Sources.IAdSyncSource source)
		{
			// Collects all sync settings before the single yield at the end, so the caller sees
			// nothing until all three lookups have finished.
			var syncConfigs = new XElement("syncConfigs");

			// Reads Active Directory and LDAP group configs separately and merges them into one
			// list.
			var configsFromAsConfig =
				source.GetConfigs(Flow.Communication.DC.SharedSyncSource.ActiveDirectory);
			var configsFromLdapConfig =
				source.GetConfigs(Flow.Communication.DC.SharedSyncSource.Ldap);

			// Appends the LDAP entries to the list returned for Active Directory, so AD entries
			// come first; with two AD and one LDAP config the loop writes three "syncConfig"
			// elements in that order.
			configsFromAsConfig.AddRange(configsFromLdapConfig);
			foreach (var syncConfigASConfig in configsFromAsConfig)
			{
				// Script is written as child text with a null value replaced by an empty string,
				// so the Script element is present for every config; ExcludeDisabledUsers is also
				// a child element rather than an attribute.
				var ad = new XElement("syncConfig",
					Clean.NullableAttribute("Group", syncConfigASConfig.Group),
					Clean.NullableAttribute("RolePath", syncConfigASConfig.RolePath),
					Clean.NullableAttribute("SharedSyncSource", syncConfigASConfig.SharedSyncSource),
					Clean.NullableAttribute("AdSyncOptions", syncConfigASConfig.AdSyncOptions),
					new XElement("Script", syncConfigASConfig.Script ?? ""),
					new XElement("ExcludeDisabledUsers", syncConfigASConfig.ExcludeDisabledUsers)
				);
				syncConfigs.Add(ad);
			}

			// The LDAP connection settings element is added only when the source returns a
			// configuration.
			var ldapConfig = source.GetAdLdapConfigOrNull();
			if (ldapConfig != null)
			{
				var ad = new XElement("syncLdapConfig",
					Clean.NullableAttribute("Domain", ldapConfig.Domain),
					Clean.NullableAttribute("User", ldapConfig.User),
					Clean.NullableAttribute("Password", ldapConfig.Password),
					Clean.NullableAttribute("ScheduleSync", ldapConfig.ScheduleSync),
					Clean.NullableAttribute("SyncHour", ldapConfig.SyncHour),
					Clean.NullableAttribute("SyncMinute", ldapConfig.SyncMinute),
					Clean.NullableAttribute("LastSynchronization", ldapConfig.LastSynchronization)
				);

				syncConfigs.Add(ad);
			}

			// Likewise optional; the Azure element is added after the LDAP one, so their relative
			// order is fixed.
			var azureConfig = source.GetAdAzureConfigOrNull();
			if (azureConfig != null)
			{
				var ad = new XElement("syncAzureConfig",
					Clean.NullableAttribute("Tenant", azureConfig.Tenant),
					Clean.NullableAttribute("ApplicationId", azureConfig.ApplicationId),
					Clean.NullableAttribute("ClientId", azureConfig.ClientId),
					Clean.NullableAttribute("ApplicationSecret", azureConfig.ApplicationSecret),
					Clean.NullableAttribute("ScheduleSync", azureConfig.ScheduleSync),
					Clean.NullableAttribute("SyncHour", azureConfig.SyncHour),
					Clean.NullableAttribute("SyncMinute", azureConfig.SyncMinute),
					Clean.NullableAttribute("LastSynchronization", azureConfig.LastSynchronization),
					Clean.NullableAttribute("IncludeDomain", azureConfig.IncludeDomain)
				);

				syncConfigs.Add(ad);
			}

			// The only yield, so this iterator produces one element and no more.
			yield return syncConfigs;
		}

		/// <summary>
		/// Wraps all devices in a single "devices" element, which is yielded even when there are no
		/// devices.
		/// </summary>
		private IEnumerable<XElement> ExportDeviceSource(Sources.IDeviceSource deviceSource)
		{
			// Filled in the loop and yielded once afterwards, so device elements are children of
			// this wrapper rather than of the root.
			var devices = new XElement("devices");
			foreach (var d in deviceSource.GetDevices())
			{
				var di = new XElement("device",
					Clean.NullableAttribute("Name", d.Name),
					Clean.NullableAttribute("LastLogin", d.LastLogin),
					Clean.NullableAttribute("LastUser", d.LastUser),
					Clean.NullableAttribute("DeviceId", d.DeviceId),
					Clean.NullableAttribute("Status", d.Status),
					Clean.NullableAttribute("Type", d.Type)
				);

				devices.Add(di);
			}

			// A single element regardless of device count.
			yield return devices;
		}

		/// <summary>
		/// Yields either nothing or one "OpenIdSource" element, depending on whether an OpenID
		/// configuration exists.
		/// </summary>
		private IEnumerable<XElement> ExportOpenIdSource(Sources.IOpenIdConfigurationSource openIdConfigurationSource)
		{
			// When this is null the iterator ends without yielding, and the root gets no OpenId
			// element at all.
			var config = openIdConfigurationSource.GetConfigurationOrNull();
			if (config != null)
			{
				yield return new XElement("OpenIdSource",
					Clean.NullableAttribute("ClientId", config.ClientId),
					Clean.NullableAttribute("AuthorityUrl", config.AuthorityUrl),
					Clean.NullableAttribute("Scope", config.Scope),
					Clean.NullableAttribute("AuthenticationFlow", config.AuthenticationFlow),
					Clean.NullableAttribute("DoNotRequireAuthorizationCodeHash",
						config.DoNotRequireAuthorizationCodeHash),
					Clean.NullableAttribute("DoNotRequireAccessTokenHash", config.DoNotRequireAccessTokenHash),
					Clean.NullableAttribute("DoNotValidateDiscoveryEndpoints", config.DoNotValidateDiscoveryEndpoints),
					Clean.NullableAttribute("DoNotValidateIssuerName", config.DoNotValidateIssuerName),
					Clean.NullableAttribute("UserNameClaimsKey", config.UserNameClaimsKey),
					Clean.NullableAttribute("AllowUserPasswordLogin", config.AllowUserPasswordLogin), 
					Clean.NullableAttribute("ClockSkew", config.ClockSkew),
					Clean.NullableAttribute("ExcludeDomain", config.ExcludeDomain),
					Clean.NullableAttribute("ExtraQueryParams", config.ExtraQueryParams),
					Clean.NullableAttribute("IsActive", config.IsActive),
					Clean.NullableAttribute("EphemeralBrowserSession", config.EphemeralBrowserSession)
				);
			}
		}

		/// <summary>
		/// Exports custom property definitions, role trees and user profiles, in that order.
		/// </summary>
		private IEnumerable<XElement> ExportUserSource(Sources.IUserSource source)
		{
			// Columns and Value pass through SharedCustomPropertyExtensions.SafeStoreValue before
			// reaching the cleaner, while the other fields are handed over as they are.
			foreach (var property in source.GetCustomProperties())
			{
				yield return new XElement("customProperty",
					Clean.NullableAttribute("Name", property.Name),
					Clean.NullableAttribute("Columns", SharedCustomPropertyExtensions.SafeStoreValue(property.Columns)),
					Clean.NullableAttribute("Scope", property.Scope),
					Clean.NullableAttribute("Type",property.Type),
					Clean.NullableAttribute("Value", SharedCustomPropertyExtensions.SafeStoreValue(property.Value))
				);
			}

			// Declared as null first so the lambda assigned next can refer to itself; a lambda
			// cannot call itself through a variable that is declared and assigned in the same
			// statement.
			Func<Flow.Communication.DC.Administration.SharedRole, XElement> serializeRole = null;
			serializeRole = r =>
			{
				var el = new XElement("role",
					Clean.NullableAttribute("DisplayName", r.DisplayName),
					Clean.NullableAttribute("Path", r.Path)
				);
				// Recurses into Children, so nested roles become nested "role" elements whose
				// depth matches the tree depth; Children must be non-null, possibly empty, at
				// every level.
				r.Children.ForEach(c => el.Add(serializeRole(c)));
				return el;
			};

			// Each role tree becomes a "roletree" element whose top-level roles are serialized
			// recursively.
			foreach (var roletree in source.GetRoleTrees())
			{
				var el = new XElement("roletree",
					Clean.NullableAttribute("DisplayName", roletree.DisplayName),
					Clean.NullableAttribute("InheritChildren", roletree.InheritChildren),
					Clean.NullableAttribute("Name", roletree.Name)
				);
				roletree.Roles.ForEach(r => el.Add(serializeRole(r)));

				yield return el;
			}

			// Each user profile is followed by three extra lookups keyed by login: custom user
			// properties, explicit roles and connector user settings.
			foreach (var u in source.GetUserProfiles())
			{
				// SyncSource is written as NotSynced whenever AdSynced is false, whatever value is
				// stored; for a synced user the stored SyncSource is written.
				var el = new XElement("userProfile",
					Clean.NullableAttribute("AccessLevel", u.AccessLevel),
					Clean.NullableAttribute("Active", u.Active),
					Clean.NullableAttribute("Email", u.Email),
					Clean.NullableAttribute("FullName", u.FullName),
					Clean.NullableAttribute("Group", u.Group),
                    Clean.NullableAttribute("Language", u.Language),
					Clean.NullableAttribute("Login", u.Login),
					Clean.NullableAttribute("PasswordHash", u.PasswordHash),
					Clean.NullableAttribute("Type", u.Type),
					Clean.NullableAttribute("AdSynced", u.AdSynced),
					Clean.NullableAttribute("SyncSource", u.AdSynced ? u.SyncSource : Communication.DC.SharedSyncSource.NotSynced),
					Clean.NullableAttribute("AdAuthenticate", u.AdAuthenticate),
                    Clean.NullableAttribute("VersionIdentifier", u.VersionIdentifier),
                    Clean.NullableAttribute("CreationDate", u.CreationDate),
                    Clean.NullableAttribute("LastLogin", u.LastLogin),
                    Clean.NullableAttribute("NumberOfLogins", u.NumberOfLogins),
					Clean.NullableAttribute("Culture", u.Culture)
				);

				// Per-user custom property values go through SafeStoreValue, as the property
				// definitions above do.
				source.GetCustomUserProperties(u.Login).ForEach(p =>
					el.Add(new XElement("customProperty",
						Clean.NullableAttribute("Id", p.Id),
						Clean.NullableAttribute("Login", p.Login),
						Clean.NullableAttribute("Name", p.Name),
						Clean.NullableAttribute("Type", p.Type),
						Clean.NullableAttribute("Value", SharedCustomPropertyExtensions.SafeStoreValue(p.Value)))));

				// Explicit roles are added as "role" children of the user profile, built through
				// the cleaner's XElement helper.
				source.GetExplicitRoles(u.Login).ForEach(r => el.Add(Clean.XElement("role", r)));

				// Connector settings are nested per user, with their Login written again on each
				// setting.
				source.GetConnectorUserSettings(u.Login).ForEach(s => el.Add(new XElement("connectorUserSetting",
					Clean.NullableAttribute("ConnectorInstance", s.ConnectorInstance),
					Clean.NullableAttribute("Login", s.Login),
					Clean.NullableAttribute("Password", s.Password),
					Clean.NullableAttribute("Username", s.Username),
					Clean.NullableAttribute("PasswordEncrypted", s.PasswordEncrypted))));

				yield return el;
			}
		}

		/// <summary>
		/// Exports workflow headers with their roles, suitcases and connector instances, followed
		/// by workflow publications.
		/// </summary>
		private IEnumerable<XElement> ExportWorkflowSource(Sources.IWorkflowSource source)
		{
			foreach (var header in source.GetSharedWorkflowHeaders())
			{
				var el = new XElement("workflowHeader",
					Clean.NullableAttribute("Identity", header.Identity),
					Clean.NullableAttribute("Version", header.Version),
					Clean.NullableAttribute("SeedWorkflowVersionOrEmpty", header.SeedWorkflowVersionOrEmpty),
					Clean.NullableAttribute("SeedKeyName", header.SeedKeyName),
					Clean.NullableAttribute("HasSwimlanes", header.HasSwimlanes),
					Clean.NullableAttribute("CanBeStartedWithoutParameters", header.CanBeStartedWithoutParameters),
					Clean.NullableAttribute("StartsInOfflineLane", header.StartsInOfflineLane),
					Clean.NullableAttribute("WorkflowName", header.WorkflowName),
					Clean.NullableAttribute("StartParametersSchemaVariable", header.StartParametersSchemaVariable),
					Clean.NullableAttribute("OutputVariableCollectionSchemaVariable",
						header.OutputVariableCollectionSchemaVariable),
					Clean.NullableAttribute("PredefinedWorkflowInput", header.PredefinedWorkflowInput),
					Clean.NullableAttribute("WorkflowOutputType", header.WorkflowOutputType),
					Clean.NullableAttribute("ApplicationPackageId", header.ApplicationPackageId),
					Clean.NullableAttribute("StartsInMachineLane", header.StartsInMachineLane),
					Clean.NullableAttribute("UseSQLiteTables", header.UseSQLiteTables)
				);
				// RolesWhichCanStartWorkflow must be non-null, unlike the suitcase list below,
				// which may be null.
				header.RolesWhichCanStartWorkflow.ForEach(r => el.Add(Clean.XElement("role", r)));

				// When SuitcaseVersionIdentifiers is null, no "suitcase" children are written.
				header.SuitcaseVersionIdentifiers?.ForEach(r => el.Add(Clean.XElement("suitcase", r)));

				// Run-time and seed connector instances share one attribute layout but use
				// different element names, so a reader can tell them apart. Both lists must be
				// non-null.
				header.RunTimeConnectorInstances.ForEach(c => el.Add(new XElement("runTimeConnectorInstance",
					Clean.NullableAttribute("InstanceName", c.InstanceName),
					Clean.NullableAttribute("InstanceId", c.InstanceId),
					Clean.NullableAttribute("Species", c.Species))));

				header.SeedConnectorInstances.ForEach(c => el.Add(new XElement("seedConnectorInstance",
					Clean.NullableAttribute("InstanceName", c.InstanceName),
					Clean.NullableAttribute("InstanceId", c.InstanceId),
					Clean.NullableAttribute("Species", c.Species))));

				yield return el;
			}

			// Publications are flat pairs of workflow identity and version.
			foreach (var pub in source.GetWorkflowPublications())
			{
				yield return new XElement("workflowPublication",
					Clean.NullableAttribute("Identity", pub.Identity),
					Clean.NullableAttribute("Version", pub.Version));
			}
		}

		/// <summary>
		/// Each migration becomes one "MIGRATION_SOURCE" element with its identifier and name.
		/// </summary>
		private IEnumerable<XElement> ExportMigrationSource(Sources.IMigrationSource source)
		{
			foreach (var item in source.GetMigrations())
			{
				yield return new XElement("MIGRATION_SOURCE", Clean.NullableAttribute("MigrationIdentifier", item.MigrationIdentifier), Clean.NullableAttribute("Name", item.Name));
			}
		}

		/// <summary>
		/// Returns individual Translation elements for given string.
		/// </summary>
		private IEnumerable<XElement> SerializeMultilanguageString(Communication.DC.SharedMultilanguageString str)
		{
			// A null string yields an empty sequence, so a wrapper element such as Title ends up
			// with no children rather than failing.
			if (str == null) yield break;
			// One "translation" element per entry in Translations, in list order; two translations
			// give two elements with LanguageCode and Value attributes.
			foreach (var tr in str.Translations)
			{
				yield return new XElement("translation",
					Clean.NullableAttribute("LanguageCode", tr.LanguageCode),
					Clean.NullableAttribute("Value", tr.Value));
			}
		}

		/// <summary>
		/// Builds one "public_properties" element from a property list; the list must be non-null,
		/// and an empty list gives an empty element.
		/// </summary>
		private XElement ExportPublicProperties(List<Flow.Communication.DC.SharedPublicPropertyDescription> sharedPublicProperties)
		{
			// Returned even when nothing is added.
			var props = new XElement("public_properties");
			foreach (var prop in sharedPublicProperties)
			{
				var dpEl = new XElement("translations");
				// The display name's translations are grouped under a "translations" element,
				// which stays empty when the display name is null.
				foreach (var item in SerializeMultilanguageString(prop.DisplayName)) dpEl.Add(item);
				var el = new XElement("public_property",
					Clean.NullableAttribute("VariableName", prop.VariableName),
					dpEl,
					Clean.NullableAttribute("ValueType", prop.ValueType)
				);
				props.Add(el);
			}
			return props;
		}

		/// <summary>
		/// Yields a single element built by BcSerializer.SerializeToXElement from the whole package
		/// list, under the name "APPLICATION_PACKAGE_SOURCE_JSON", instead of mapping fields one by
		/// one through the cleaner.
		/// </summary>
		private IEnumerable<XElement> ExportApplicationPackageSource(Sources.IApplicationPackageSource source)
		{
			// Runs only when ExportSources enumerates this iterator, so any serializer exception
			// surfaces from the root constructor.
			yield return Framework.Json.BackwordCompatibility.BcSerializer.SerializeToXElement(
				source.GetApplicationPackages(), "APPLICATION_PACKAGE_SOURCE_JSON");
		}

		/// <summary>
		/// Exports the application package folders from the same source as the package export
		/// above, as flat elements whose hierarchy is kept through ParentIdentifierOrEmptyGuid.
		/// </summary>
		private IEnumerable<XElement> ExportApplicationPackageFolderSource(Sources.IApplicationPackageSource source)
		{
			foreach (var folder in source.GetApplicationPackageFolders())
			{
				yield return new XElement("flowServerApplicationFolder",
					Clean.NullableAttribute("ApplicationPackageIdentifier", folder.ApplicationPackageIdentifier),
					Clean.NullableAttribute("Name",folder.Name),
					Clean.NullableAttribute("ParentIdentifierOrEmptyGuid",folder.ParentIdentifierOrEmptyGuid),
					Clean.NullableAttribute("HashedKey", folder.HashedKey),
					Clean.NullableAttribute("FolderIdentifier", folder.FolderIdentifier),
					Clean.NullableAttribute("Locked", folder.Locked)
				);
			}
		}
	}
}
