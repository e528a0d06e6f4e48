/*
 * Holds everything one workflow execution needs: services, session-derived settings, state
 * storage, and links to its root and parent executions. It also builds child contexts for nested
 * executions. A child reuses this context's services and flags, gets its own subtask storage from
 * ExecutionStateStorage.CreateSubtaskStorage, is marked as a subworkflow, keeps the same root
 * identity, and records this context as its parent. Completion of a child is announced through
 * RaiseChildExecutionFinshed, which fires ChildExecutionFinished for subscribers on the context it
 * is called on. User identity, roles, language and serialization helpers are not stored here but
 * read from the session context on every access.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
	public class ExecutionContext : 
		IExecutionContext,
		ICanCreateExecutionContexts,
		IPackingKit
	{
		/// <summary>
		/// Callback that checks a process identity for pending offline handovers.
		/// HasPendingOfflineHandovers calls it only with a non-empty process identity, and every
		/// child context receives the same callback.
		/// </summary>
		readonly Func<Guid, bool> _hasPendingOfflineHandovers; 

		public ExecutionContext(
			Guid executionIdentity, 
			Guid? processIdentity, 
			ISessionContext sessionContext,
			IWorkflowSupplier workflowSupplier,
			IConnectorTaskExecutor connectorTaskExecutor,
			IDataNodeExecutor dataNodeExecutor,
			IEventReceiver logPointReceiver,
			ICheckpointTracker checkpointTracker,
			IParallelTrackDispatcher parallelTrackDispatcher,
			ISuitcaseResolver suitcaseResolver,
			IExecutionStateStorage executionStorage,
			ITreasurer treasurer,
			ITableTrinketFactory tableFactory,
			ITrinketSpace commonTrinkets,
			WorkflowClientTypes clientType,
			bool isOfflineCapable,
			bool isSubworkflow,
			bool preferTreasureTablesFromServer,
			Guid rootExecutionIdentity,
			IExecutionContext parentContextOrNull,
			Func<Guid, bool> hasPendingOfflineHandovers,
			ITreasureCleaner treasureCleaner,
			bool preventUserGoBack,
			bool preventUserToPause,
			UsedTrinketsFinder usedTrinketsFinder
		)
		{
			_hasPendingOfflineHandovers = hasPendingOfflineHandovers;
			UsedTrinketsFinder = usedTrinketsFinder;
			ExecutionIdentity = executionIdentity;
			ProcessIdentity = processIdentity;
			SessionContext = sessionContext;
			WorkflowSupplier = workflowSupplier;
			ConnectorTaskExecutor = connectorTaskExecutor;
			DataNodeExecutor = dataNodeExecutor;
			EventReceiver = logPointReceiver;
			CheckpointTracker = checkpointTracker;
			ParallelTrackDispatcher = parallelTrackDispatcher;
			SuitcaseResolver = suitcaseResolver;
			ExecutionStateStorage = executionStorage;
			Treasurer = treasurer;
			TableFactory = tableFactory;
			CommonTrinkets = commonTrinkets;
			ClientType = clientType;
			IsOfflineCapable = isOfflineCapable;
			IsSubworkflow = isSubworkflow;
			RootExecutionIdentity = rootExecutionIdentity;
			ParentContext = parentContextOrNull;
			TreasureCleaner = treasureCleaner;
			PreventUserGoBack = preventUserGoBack;
			PreventUserToPause = preventUserToPause;
			PreferTreasureTablesFromServer = preferTreasureTablesFromServer;
		}

		public Guid ExecutionIdentity { get; private set; }
		public Guid? ProcessIdentity { get; private set; }
		public ISessionContext SessionContext { get; private set; }
		public IConnectorTaskExecutor ConnectorTaskExecutor { get; private set; }
		public IDataNodeExecutor DataNodeExecutor { get; }
		public ICheckpointTracker CheckpointTracker { get; private set; }
		public IParallelTrackDispatcher ParallelTrackDispatcher { get; private set; }
		public ISuitcaseResolver SuitcaseResolver { get; private set; }
		public IPersistentStorage StateStorage { get; private set; }
		public IExecutionStateStorage ExecutionStateStorage { get; private set; }
		public ITreasurer Treasurer { get; private set; }
		public ITableTrinketFactory TableFactory { get; private set; }
		public ITrinketSpace CommonTrinkets { get; private set; }
		public IWorkflowSupplier WorkflowSupplier { get; private set; }
		public IEventReceiver EventReceiver { get; private set; }

		public WorkflowClientTypes ClientType { get; private set; }

		public bool IsOfflineCapable { get; private set; }

		public bool IsSubworkflow { get; private set; }

		public Guid RootExecutionIdentity { get; private set; }

		public UsedTrinketsFinder UsedTrinketsFinder { get; private set; }

		/// <summary>
		/// These members forward to SessionContext on each read, so they see session changes
		/// immediately, such as a language code supplied by a callback. SessionContext must be
		/// non-null before any of them is used.
		/// </summary>
		public UserIdentity UserIdentity => SessionContext.UserIdentity;
		public IEnumerable<string> UserRoles => SessionContext.UserRoles;
		public string LanguageCode => SessionContext.LanguageCode;
		public Formatter Formatter => SessionContext.Formatter;
		public Writer Writer => SessionContext.Writer;
		public IUnpackingTypeResolver TypeResolver => SessionContext.TypeResolver;

		public IExecutionContext ParentContext { get; private set; }
		public ITreasureCleaner TreasureCleaner { get; }
		public bool PreventUserGoBack { get; }
		public bool PreventUserToPause { get; }

		/// <summary>
		/// Raised only through RaiseChildExecutionFinshed, with this context as the sender.
		/// </summary>
		public event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished;

		/// <summary>
		/// Uniqueness of the returned identity rests entirely on the execution state storage.
		/// </summary>
		public Guid CreateUniqueExecutionIdentity()
		{			
			return ExecutionStateStorage.GetUniqueSubTaskExecutionIdentity();
		}

		/// <summary>
		/// Returns false without calling the callback when there is no process identity or when it
		/// is Guid.Empty. Only a real process identity is passed on to the callback.
		/// </summary>
		public bool HasPendingOfflineHandovers()
		{
			if (!ProcessIdentity.HasValue)
			{
				return false;
			}

			if (ProcessIdentity.Value == Guid.Empty)
			{
				return false;
			}

			return _hasPendingOfflineHandovers(ProcessIdentity.Value);
		}

		public bool PreferTreasureTablesFromServer { get; private set; }

		/// <summary>
		/// Convenience overload that awaits the package-aware overload, passing Guid.Empty as the
		/// application package id.
		/// </summary>
		public async ValueTask<IExecutionContext> CreateExecutionContext(
			Guid workflowVersion,
			Guid executionIdentity, 
			Guid? processIdentity,
			IWorkflowSupplier workflowSupplier,
			bool preventUserGoBack,
			bool preventUserToPause)
		{
			return await CreateExecutionContext(
				workflowVersion,
				executionIdentity,
				processIdentity,
				workflowSupplier,
				Guid.Empty,
				preventUserGoBack,
				preventUserToPause);
		}

		/// <summary>
		/// Builds the child synchronously, so the returned ValueTask is already complete. The child
		/// takes the given execution identity and workflow supplier, subtask storage keyed by that
		/// identity, IsSubworkflow set to true, this context's RootExecutionIdentity, and this
		/// context as ParentContext. Every other service and flag comes from this context.
		/// </summary>
		public ValueTask<IExecutionContext> CreateExecutionContext(
			Guid workflowVersion, 
			Guid executionIdentity, 
			Guid? processIdentity, 
			IWorkflowSupplier workflowSupplier,
			Guid applicationPackageId,
			bool preventUserGoBack,
			bool preventUserToPause)
		{
			return new ValueTask<IExecutionContext>(
				new ExecutionContext(
					executionIdentity,
					ProcessIdentity,
					SessionContext,
					workflowSupplier,
					ConnectorTaskExecutor,
					DataNodeExecutor,
					EventReceiver,
					CheckpointTracker,
					ParallelTrackDispatcher,
					SuitcaseResolver,
					ExecutionStateStorage.CreateSubtaskStorage(executionIdentity),
					Treasurer,
					TableFactory,
					CommonTrinkets,
					ClientType,
					IsOfflineCapable,
					true,
					PreferTreasureTablesFromServer,
					RootExecutionIdentity,
					this,
					_hasPendingOfflineHandovers,
					TreasureCleaner,
					PreventUserGoBack,
					PreventUserToPause,
					UsedTrinketsFinder
				)
			);
		}

		/// <summary>
		/// Builds a packing context from the session's formatter, writer and type resolver plus the
		/// engine's default type converters. It then registers this context, the SQLite platform
		/// (only when the session supplies one) and the treasurer. Each call creates a fresh
		/// packing context.
		/// </summary>
		public PackingContext CreatePackingContext() =>
			new PackingContext(
				Formatter, Writer, TypeResolver, FlowEngineTypeConverters.DefaultResolver)
				.Push<IExecutionContext>(this)
				.PushIfNotNull<ISQLitePlatform>(SessionContext.SQLitePlatform)
				.Push<ITreasurer>(Treasurer);

		/// <summary>
		/// Creates a new args object and invokes the event. The null-conditional invoke makes this
		/// a no-op when nobody has subscribed.
		/// </summary>
		public void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
		{
			ChildExecutionFinished?.Invoke(this, new ChildExecutionFinishedEventArgs(executionIdentity, resultOrNull, reversible));
		}

	}
}
