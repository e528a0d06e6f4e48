/*
 * Everything a running workflow step can reach: its identities, the services it calls, session
 * data, behaviour flags, and the chain of parent contexts up to the root execution. Through its
 * base interfaces it also creates child contexts and packing contexts. Children report completion
 * through an event raised on this context.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Context
{
	public interface IExecutionContext : ICanCreateExecutionContexts, IPackingKit
	{
		Guid ExecutionIdentity { get; }
		Guid? ProcessIdentity { get; }
		IExecutionStateStorage ExecutionStateStorage { get; }
		IConnectorTaskExecutor ConnectorTaskExecutor { get; }
		IDataNodeExecutor DataNodeExecutor { get; }
		ICheckpointTracker CheckpointTracker { get; }
		IParallelTrackDispatcher ParallelTrackDispatcher { get; }
		ISuitcaseResolver SuitcaseResolver { get; }
		Formatter Formatter { get; }
		string LanguageCode { get; }
		Writer Writer { get; }
		IUnpackingTypeResolver TypeResolver { get; }
		ITreasureCleaner TreasureCleaner { get; }		
		UserIdentity UserIdentity { get; }
		IEnumerable<string> UserRoles { get; }
		IWorkflowSupplier WorkflowSupplier { get; }
		ITreasurer Treasurer { get; }
		ITableTrinketFactory TableFactory { get; }
		ITrinketSpace CommonTrinkets { get; }
		IEventReceiver EventReceiver { get; }
		WorkflowClientTypes ClientType { get; }
		UsedTrinketsFinder UsedTrinketsFinder { get; }
		bool IsOfflineCapable { get; }
		bool IsSubworkflow { get; }		
		bool PreferTreasureTablesFromServer { get; }
		bool PreventUserGoBack { get; }
		bool PreventUserToPause { get; }
		Guid RootExecutionIdentity { get; }
		/// <summary>
		/// Null for a top-level context. ExecutionContext sets it to the creating context for each
		/// child it builds, which lets code walk up toward RootExecutionIdentity.
		/// </summary>
		IExecutionContext ParentContext { get; }
		
		event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished;
		/// <summary>
		/// Fires ChildExecutionFinished on this context; the result record may be null.
		/// </summary>
		void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible);
		/// <summary>
		/// In ExecutionContext this is false whenever the process identity is missing or
		/// Guid.Empty.
		/// </summary>
		bool HasPendingOfflineHandovers();
	}
}
