/*
 * Prepares workflow executions for a runtime session: picking up an execution handed over from
 * elsewhere, starting a new execution of a workflow, and fetching a serialized workflow from the
 * runtime server. Both preparation paths first clean up, then look up what to run in the session's
 * menus or shared workflow headers, and throw a user-message exception when it is no longer there.
 * Picking up downloads the workflow version, fetches the packed execution from the server and
 * unpacks it through a packing context that carries this session, the packing kit, an optional
 * SQLite platform and a storage treasurer. Starting may refresh the workflow header while online,
 * creates the execution and, unless it runs locally, registers the start with the server.
 */
namespace ElbeRix.Flow.Client.Runtime
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ElbeRix.Flow.Client.Runtime.Menu;
	using ElbeRix.Flow.Client.Runtime.Prepared;
	using ElbeRix.Flow.Communication;
	using ElbeRix.Flow.Communication.DC;
	using ElbeRix.Flow.Communication.Interfaces;
	using ElbeRix.Flow.Engine;
	using ElbeRix.Flow.Engine.Context;
	using ElbeRix.Flow.Engine.Extensions;
	using ElbeRix.Flow.Engine.Model;
	using ElbeRix.Flow.Engine.Runtime;
	using ElbeRix.Flow.Engine.Runtime.Data;
	using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
	using ElbeRix.Framework.Diagnostic;
	using ElbeRix.Framework.Serialization;
	using ElbeRix.Framework.Util;

	public partial class RuntimeSession: ICanCreateExecutionContexts, IWorkflowSupplier, ICheckpointTracker, ITypeConvertable, ICanBePacked, ITokenSupplier, IParallelTrackDispatcher, IEventReceiver, IConnectorTaskExecutor
	{
		/// <summary>
		/// Returns the unpacked execution, already continued, together with the menu entry's
		/// execution info and title.
		/// </summary>
		private async Task<PreparedPickedUpExecution> PrePickUpHandedoverExecution(Guid handoverIdentity, TimeMeasurement measurement)
		{
			await CleanUp();
			var resumableHandedOverWorkflow= this.Menus.FindResumableHandedoverWorkflowOrNull(handoverIdentity);
			if (resumableHandedOverWorkflow == null) { throw new FlowClientUserMessageException(this.FlowSession.Translations.ExecutionRemovedOrArchived); }

			var execInfo= resumableHandedOverWorkflow.ExecutionInfo;
			// The workflow version is made available locally before the packed execution is
			// fetched and unpacked.
			await this.EnsureDownloaded(resumableHandedOverWorkflow.WorkflowVersion);

			var packedExecution= await this.CreateRuntimeServerBus().CallAsync((runtimeServer, measure) => runtimeServer.PickUpExecution(this.FlowSession.SittingKey, handoverIdentity), measurement);

			// The packing context is built up by successive pushes; the SQLite platform is added
			// only when the session has one.
			var packingContext= this.PackingKit.CreatePackingContext().Push<IWorkflowSupplier>(this).Push<IPackingKit>(this.PackingKit).PushIfNotNull<ISQLitePlatform>(this.SessionContext.SQLitePlatform);

			// The treasurer is created for this execution and its process and pushed so unpacking
			// can reach the execution's storage.
			var treasurer= await storageManager.CreateTreasurer(execInfo.Shared.ExecutionIdentity, (Guid?)execInfo.Shared.ProcessIdentity);
			packingContext= packingContext.Push<ITreasurer>(treasurer);

			// The inner await unpacks the deliverable execution, and the outer await continues it
			// as a user execution in this session.
			var execution= await (await packingContext.ReadAndUnpackAsync<DeliverableWorkflowExecution>(packedExecution.Data)).ContinueUserExecution(this, SessionContext.WorkflowSupplier);
			return new PreparedPickedUpExecution(execution, execInfo, resumableHandedOverWorkflow.Title);
		}

		private async Task<PreparedExecution> PrePrepareExecution(Guid workflowIdentity, ITrinketSpace startTrinketSpaceOrNull, TimeMeasurement measurement)
		{
			//workflowIdentity = identity of the current active version
			await CleanUp();
			var currentWorkflowHeader= SharedWorkflowHeaders.FirstOrDefault(wi => wi.Identity == workflowIdentity);
			if (currentWorkflowHeader == null) { throw new FlowClientUserMessageException(this.FlowSession.Translations.WorkflowHasBeenRemoved); }

			//Find newer,if exists
			//Only if we are online.
			if (this.FlowClient.ClientContext.ConnectivityStatusProvider.ShouldUpdateAutomatically() && this.FlowClient.ClientContext.ConnectivityStatusProvider.IsOnline())
			{
				// When the server cannot report the latest version, menus and executions are
				// reloaded instead and the header is looked up again, because the reload may have
				// dropped the workflow.
				if (ServerCompatibility.CanAskForLatestWorkflowVersion(this.FlowSession))
				{
					var newestWorkflowHeader= await this.CreateRuntimeServerBus().CallAsync((runtimeServer, measure) => runtimeServer.GetLatestVersion(this.FlowSession.SittingKey, workflowIdentity), measurement);
					// The header is replaced in the menus and locally only when the server reports
					// a different version.
					if (newestWorkflowHeader.Version != currentWorkflowHeader.Version)
					{
						this.Menus.UpdateWorkflowHeader(newestWorkflowHeader);
						currentWorkflowHeader= newestWorkflowHeader;
					}
				}
				else
				{
					await ReloadMenusAndExecutions(measurement);
					currentWorkflowHeader= SharedWorkflowHeaders.FirstOrDefault(wi => wi.Identity == workflowIdentity);
					if (currentWorkflowHeader == null) { throw new FlowClientUserMessageException(this.FlowSession.Translations.WorkflowHasBeenRemoved); }
				}
			}

			//Find workflow
			var title= currentWorkflowHeader.Title.GetTranslationOrNull(LanguageCode);
			// The workflow is fetched per version through the reuse proxy, with GetWorkflowAsync
			// passed as the loader.
			var workflow = await workflowReuseProxy.GetAsync(currentWorkflowHeader.Version, GetWorkflowAsync);
			// First throws when the user's roles give no entry point, so a workflow without a
			// reachable start cannot be prepared.
			var execPoint= workflow.FindUserEntryPoints(SessionContext.UserRoles).First();
			// Both conditions must hold: an offline-capable lane in a session that is not offline
			// capable still counts as not local and is registered with the server.
			var isLocal= execPoint.Lane.CanRunOffline && this.IsOfflineCapable;
			var processIdentity= await StartProcessIfNeeded(workflow, title, currentWorkflowHeader.IconIdentifier, isLocal);
			var execution= await UserWorkflowExecution.Create(execPoint, this, processIdentity, this.SessionContext.WorkflowSupplier, currentWorkflowHeader.ApplicationPackageID, startTrinketSpaceOrNull);
			execution.Title= currentWorkflowHeader.Title;
			if (!isLocal)
			{
				var execIdentity= execution.Identity;
				var wfIdentity= workflow.Identity;
				var userIdentity= this.SessionContext.UserIdentity.Login;
				var propertyTemplateCollection= workflow.PublicProperties;
				// Each public property is resolved against the start trinket space, or an empty
				// dictionary when none was given, and its value is turned into a string.
				var publicProperties= await propertyTemplateCollection.SelectAsync(async p=>
				{
					var key= p.Name;
					var val= await p.Resolve(startTrinketSpaceOrNull ?? new TrinketDictionary());
					return new KeyValuePair<string, string>(key, val.ToString());
				});
				await RegisterStartWorkflow(execIdentity, wfIdentity, userIdentity, publicProperties);
			}

			return new PreparedExecution(execution, processIdentity, title, currentWorkflowHeader.IconIdentifier);
		}

		/// <summary>
		/// Returns only the packed data string, without unpacking it.
		/// </summary>
		public async Task<string> GetSerializedWorkflow(Guid workflowVersion, TimeMeasurement parentMeasurement)
		{
			var runtimeServerBus= this.CreateRuntimeServerBus();
			var packedWorkflow= await runtimeServerBus.CallAsync((runtimeServer, measure) => runtimeServer.GetSerializedWorkflow(this.FlowSession.SittingKey, workflowVersion), parentMeasurement);
			return packedWorkflow.Data;
		}
	}
}
