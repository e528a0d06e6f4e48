/*
 * Holds the services and identities a workflow execution needs, and derives child contexts for
 * sub-steps. ExecutionContext stores every constructor argument in a property with a private
 * setter. User, role, language and serialization settings are forwarded to the session context.
 * CreateExecutionContext builds a child that shares the parent's services and gets its own subtask
 * storage from the parent's ExecutionStateStorage; the child is marked as a subworkflow, keeps the
 * root execution identity and points back to this context. A finished child is reported through
 * RaiseChildExecutionFinshed, which raises ChildExecutionFinished with a
 * ChildExecutionFinishedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Context
{
    /// <summary>
    /// Аргументы события <see cref="ExecutionContext.ChildExecutionFinished"/>.
    /// </summary>
    public class ChildExecutionFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// The three values are stored as given, without validation.
        /// </summary>
        public ChildExecutionFinishedEventArgs(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            ExecutionIdentity = executionIdentity;
            ResultOrNull = resultOrNull;
            Reversible = reversible;
        }
        /// <summary>
        /// Идентификатор выполнения завершившегося дочернего шага.
        /// </summary>
        public Guid ExecutionIdentity { get; private set; }
        /// <summary>
        /// Управляющий триггер завершившегося дочернего шага или null, если завершившийся дочерний шаг не является фуркацией или конвейером.
        /// </summary>
        public RecordTrinket ResultOrNull { get; private set; }
        /// <summary>
        /// Применено ли к триггеру <see cref="ResultOrNull"/> восстановление перед событием. <see cref="ResultOrNull"/> может быть null только если Reversible содержит false.
        /// </summary>
        public bool Reversible { get; private set; }
    }

	/// <summary>
	/// Реализация <see cref="IExecutionContext"/>
	/// </summary>
	public class ExecutionContext : IExecutionContext, ICanCreateExecutionContexts, IPackingKit {

		/// <remarks>
		/// В случае родительского контекста, который является репликой, контекст создается каждый раз заново при выполнении дочернего шага,
		/// т.к. на сервере дочерний шаг выполняется на другой рабочей нити, на которой ранее не хранилась ссылка на "root" контекст.
		/// </remarks>
		public ExecutionContext(Guid executionIdentity, Guid? processIdentity, ISessionContext sessionContext, IWorkflowSupplier workflowSupplier, 
			IConnectorTaskExecutor connectorTaskExecutor, IEventReceiver logPointReceiver, 
			ICheckpointTracker checkpointTracker, IParallelTrackDispatcher parallelTrackDispatcher, ISuitcaseResolver suitcaseResolver,
			IExecutionStateStorage executionStorage, ITreasurer treasurer, ITableTrinketFactory tableFactory, ITrinketSpace commonTrinkets, 
			WorkflowClientTypes clientType, bool isOfflineCapable, bool isSubworkflow, bool preferTreasureTablesFromServer, Guid rootExecutionIdentity, IExecutionContext parentContextOrNull) {

			this.ExecutionIdentity = executionIdentity;
			this.ProcessIdentity = processIdentity;
			this.SessionContext = sessionContext;
			this.WorkflowSupplier = workflowSupplier;
			this.ConnectorTaskExecutor = connectorTaskExecutor;
			// The logPointReceiver parameter is exposed as EventReceiver.
			this.EventReceiver = logPointReceiver;
			this.CheckpointTracker = checkpointTracker;
			this.ParallelTrackDispatcher = parallelTrackDispatcher;
			this.SuitcaseResolver = suitcaseResolver;
			this.ExecutionStateStorage = executionStorage;
			this.Treasurer = treasurer;
			this.TableFactory = tableFactory;
			this.CommonTrinkets = commonTrinkets;
			this.ClientType = clientType;
			this.IsOfflineCapable = isOfflineCapable;
            this.IsSubworkflow = isSubworkflow;
            // RootExecutionIdentity is passed in rather than derived, so every child created
            // through CreateExecutionContext carries the same root value as its parent.
            this.RootExecutionIdentity = rootExecutionIdentity;
            // ParentContext is null for a context created without a parent and refers to the
            // creating context for each child.
            this.ParentContext = parentContextOrNull;
            PreferTreasureTablesFromServer = preferTreasureTablesFromServer;
		}

		public Guid ExecutionIdentity { get; private set; }
        public Guid? ProcessIdentity { get; private set; }
		public ISessionContext SessionContext { get; private set; }
		public IConnectorTaskExecutor ConnectorTaskExecutor { get; private set; }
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
		public event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished;

		public WorkflowClientTypes ClientType { get; private set; }
		public bool IsOfflineCapable { get; private set; }
        public bool IsSubworkflow { get; private set; }
        public Guid RootExecutionIdentity { get; private set; }
        /// <summary>
        /// These properties read SessionContext on every access. A null session context therefore
        /// throws NullReferenceException only when one of them is read, not at construction.
        /// </summary>
        public UserIdentity UserIdentity => this.SessionContext.UserIdentity;
        public IEnumerable<String> UserRoles => this.SessionContext.UserRoles;
        public string LanguageCode => this.SessionContext.LanguageCode;
        public Formatter Formatter => this.SessionContext.Formatter;
        public Writer Writer => this.SessionContext.Writer;
        public IUnpackingTypeResolver TypeResolver => this.SessionContext.TypeResolver;

        public bool PreferTreasureTablesFromServer { get; private set; }

        /// <remarks>
        /// Применяется при репликации фуркации или конвейера.
        /// </remarks>
        public IExecutionContext ParentContext { get; private set; }

        /// <summary>
        /// The identity comes from the execution state storage, so any uniqueness guarantee belongs
        /// to that storage.
        /// </summary>
        public Guid CreateUniqueExecutionIdentity() {
			return this.ExecutionStateStorage.GetUniqueSubTaskExecutionIdentity();
		}

		/// <summary>
		/// The child passes true for isSubworkflow, this as its parent and the same
		/// RootExecutionIdentity. It receives subtask storage from CreateSubtaskStorage for the new
		/// executionIdentity, and the workflowSupplier argument replaces the parent's. The
		/// remaining services are passed on as the same references.
		/// </summary>
		public IExecutionContext CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier) {
			return new ExecutionContext(executionIdentity, this.ProcessIdentity, this.SessionContext, workflowSupplier, this.ConnectorTaskExecutor, this.EventReceiver, 
                this.CheckpointTracker, this.ParallelTrackDispatcher, this.SuitcaseResolver, this.ExecutionStateStorage.CreateSubtaskStorage(executionIdentity), this.Treasurer, this.TableFactory, 
                this.CommonTrinkets, this.ClientType, this.IsOfflineCapable, true, this.PreferTreasureTablesFromServer, RootExecutionIdentity, this);
		}

        /// <summary>
        /// The packing context is built from the session's Formatter, Writer and TypeResolver. This
        /// context is pushed as IExecutionContext, then the session's SQLite platform through
        /// PushIfNotNull, then the treasurer.
        /// </summary>
        public PackingContext CreatePackingContext() {
            return new PackingContext(Formatter, Writer, TypeResolver)
				.Push<IExecutionContext>(this)
				.PushIfNotNull<ISQLitePlatform>(this.SessionContext.SQLitePlatform)
				.Push<ITreasurer>(this.Treasurer);
		}

        /// <summary>
        /// The null-conditional invoke does nothing when no handler is subscribed. Subscribed
        /// handlers run synchronously on the calling thread, one after another in subscription
        /// order.
        /// </summary>
        public void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible) {
            ChildExecutionFinished?.Invoke(this, new ChildExecutionFinishedEventArgs(executionIdentity, resultOrNull, reversible));
        }
    }
}
