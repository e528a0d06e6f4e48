using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Context
{
    /// <summary>
    /// Der Rahmen, in der eine einzelne Ausführung von Workflow abläuft. 
    /// Dieser Rahmen, der ExecutionContext, beinhaltet alles, was für die Umgebung von einer einzelnen 
    /// Ausführung von Wichtigkeit ist. Das umfasst den Namen des interaktiven Anwenders oder Maschine.
    /// <p/>
    /// Der ExecutionContext bleibt für die gesamte Dauer einer Ausführung (also einer End-to-End-Folge von 
    /// Arbeitsschritten) und bekommt eine eindeutige Token, welche die Ausführungsindentität wiederspiegelt.
    /// {<seealso cref="System.Guid"/>}
    /// <p/>
    /// Die ExecutionContext-Interface bietet verschiedene Dinste an, die während der Ausführung einer Arbeitsmappe
    /// zur Verfügung stehen:
    /// <ul>
    ///     <li>Ablagen (Treasurer)</li>
    ///     <li>Laufzeitzustände (Persistent Storage)</li>
    ///     <li>Suitcases</li>
    ///     <li>Suitcase Variables</li>
    /// </ul>
    /// </summary>
    public interface IExecutionContext : ICanCreateExecutionContexts, IPackingKit
    {
        /// <summary>
        /// Stays the same for the whole end-to-end execution.
        /// </summary>
        Guid ExecutionIdentity { get; }
        /// <summary>
        /// Null when the execution belongs to no process.
        /// </summary>
        Guid? ProcessIdentity { get; }
        IExecutionStateStorage ExecutionStateStorage { get; }
        IConnectorTaskExecutor ConnectorTaskExecutor { get; }
        ICheckpointTracker CheckpointTracker { get; }
        IParallelTrackDispatcher ParallelTrackDispatcher { get; }
		ISuitcaseResolver SuitcaseResolver { get; }
		Formatter Formatter { get; }
		String LanguageCode { get; }
        Writer Writer { get; }
	    IUnpackingTypeResolver TypeResolver { get; }
	    UserIdentity UserIdentity { get; }
		IEnumerable<string> UserRoles { get; }
        IWorkflowSupplier WorkflowSupplier { get; }
		ITreasurer Treasurer { get; }
		ITableTrinketFactory TableFactory { get; }
        ITrinketSpace CommonTrinkets { get; }
		IEventReceiver EventReceiver { get; }
        WorkflowClientTypes ClientType { get; }
        Boolean IsOfflineCapable { get; }
        /// <summary>
        /// True when this context runs a workflow started from another one. ParentContext then
        /// gives the caller's context.
        /// </summary>
        Boolean IsSubworkflow { get; }

        Boolean PreferTreasureTablesFromServer { get; }
        /// <summary>
        /// The execution identity of the outermost context in a chain of subworkflows.
        /// </summary>
        Guid RootExecutionIdentity { get; }
        IExecutionContext ParentContext { get; }
        /// <summary>
        /// Raised through RaiseChildExecutionFinshed when a child execution finishes.
        /// </summary>
        event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished;
        /// <summary>
        /// resultOrNull is null when the child produces no record. reversible is passed through to
        /// ChildExecutionFinishedEventArgs.
        /// </summary>
        void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, Boolean reversible);
    }
}
