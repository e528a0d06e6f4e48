/*
 * Supplies the execution context for machine workflows run by the connector service. The
 * constructor stores the execution identity, treasurer and task executor, and builds a disk-backed
 * table factory from them. Most other members return fixed values: null, false, "en", or this
 * context's own identity. Members for parallel tracks, offline data and child executions throw
 * NotSupportedException. CreatePackingContext combines the serialization kit with this context and
 * its treasurer.
 */
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;

namespace Elberix.Connector.Service.Core.Areas.Workflows;

public class ExecutionContext :
    IExecutionContext,
    ICanCreateExecutionContexts,
    IPackingKit
{
    #region IPackingKit
    /// <summary>
    /// The reflection formatter is given the assembly that declares Workflow.
    /// </summary>
    public Formatter Formatter { get; } = new ReflectionFormatter( typeof( Workflow ).Assembly );

    public Writer Writer { get; } = new JsonDotNetWriter();

    public IUnpackingTypeResolver TypeResolver { get; } = new ReflectionTypeResolver();
    #endregion

    public ITrinketSpace CommonTrinkets { get; } = new EmptyTrinketSpace();

    public ExecutionContext(
        Guid executionIdentity,
        ITreasurer treasurer,
        IConnectorTaskExecutor connectorTaskExecutor )
    {
        ConnectorTaskExecutor = connectorTaskExecutor;
        ExecutionIdentity = executionIdentity;
        Treasurer = treasurer;

        // The factory receives this context while the constructor is still running. The
        // initializers for Formatter, Writer and TypeResolver have already run by then, so the
        // packing kit it sees is filled in.
        TableFactory = TableTrinketFactory.StoreOnDiskFactory( treasurer, this );
    }

    public Guid ExecutionIdentity { get; }

    public Guid? ProcessIdentity => null;

    /// <summary>
    /// Every read returns the NullExecutionStateStorage.Instance object.
    /// </summary>
    public IExecutionStateStorage ExecutionStateStorage => NullExecutionStateStorage.Instance;

    public IConnectorTaskExecutor ConnectorTaskExecutor { get; }

    public ICheckpointTracker? CheckpointTracker => null;

    /// <summary>
    /// Any read throws, so a workflow fails at the point where it asks for parallel dispatch.
    /// </summary>
    public IParallelTrackDispatcher ParallelTrackDispatcher => throw new NotSupportedException("We don't expect parallel tracks in machine workflows.");

    public ISuitcaseResolver SuitcaseResolver => throw new NotSupportedException("We don't expect offline data in machine workflows.");

    public string LanguageCode => "en";

    public ITreasureCleaner TreasureCleaner { get; }

    /// <summary>
    /// Each read builds a new UserIdentity object with the same fixed name.
    /// </summary>
    public UserIdentity UserIdentity => new UserIdentity( "huh" );

    public IEnumerable<string> UserRoles { get; }

    public IWorkflowSupplier? WorkflowSupplier => null;

    public ITreasurer Treasurer { get; }

    public ITableTrinketFactory TableFactory { get; }

    public IEventReceiver? EventReceiver => null;

    public WorkflowClientTypes ClientType { get; }

    public IDataNodeExecutor DataNodeExecutor { get; } = new DataNodeExecutor();

    public UsedTrinketsFinder UsedTrinketsFinder { get; } = new UsedTrinketsFinder();

    public bool IsOfflineCapable => false;

    public bool IsSubworkflow => false;

    public bool PreferTreasureTablesFromServer { get; }

    public bool PreventUserGoBack { get; }

    public bool PreventUserToPause { get; }

    /// <summary>
    /// With no parent context, the root identity is this execution's own identity.
    /// </summary>
    public Guid RootExecutionIdentity => ExecutionIdentity;

    public IExecutionContext? ParentContext => null;

    #region ICanCreateExecutionContexts
    public event EventHandler<ChildExecutionFinishedEventArgs>? ChildExecutionFinished;

    /// <summary>
    /// Child-execution support throws, so this context cannot report finished subworkflows.
    /// </summary>
    public void RaiseChildExecutionFinshed( Guid executionIdentity, RecordTrinket? resultOrNull, bool reversible )
        => throw new NotSupportedException();

    public bool HasPendingOfflineHandovers() => throw new NotSupportedException();
    #endregion

    /// <summary>
    /// The packing context uses the same formatter, writer and type resolver as this kit, plus the
    /// default converter resolver. This context is pushed with IExecutionContext as the generic
    /// type argument rather than the concrete class, and the treasurer is pushed after it.
    /// </summary>
    public PackingContext CreatePackingContext()
        => new PackingContext( Formatter, Writer, TypeResolver, FlowEngineTypeConverters.DefaultResolver )
            .Push<IExecutionContext>( this )
            .Push( Treasurer );

    /// <summary>
    /// Both overloads throw, so no nested execution context can be created from here.
    /// </summary>
    public ValueTask<IExecutionContext> CreateExecutionContext(
        Guid workflowVersion,
        Guid executionIdentity,
        Guid? processIdentity,
        IWorkflowSupplier? workflowSupplier = null,
        bool preventUserGoBack = false,
        bool preventUserToPause = false
    ) => throw new NotSupportedException();

    public ValueTask<IExecutionContext> CreateExecutionContext(
        Guid workflowVersion,
        Guid executionIdentity,
        Guid? processIdentity,
        IWorkflowSupplier? workflowSupplier,
        Guid applicationPackageId,
        bool preventUserGoBack = false,
        bool preventUserToPause = false
    ) => throw new NotSupportedException();

    /// <summary>
    /// Each call returns a new random Guid.
    /// </summary>
    public Guid CreateUniqueExecutionIdentity() => Guid.NewGuid();
}
