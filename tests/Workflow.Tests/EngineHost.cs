/*
 * Gives the engine the session and execution contexts a host would, keeping data in memory. Both
 * CreateExecutionContext overloads end in one ExecutionContext built with in-memory stores and
 * several services left null, and the log-point and end-of-workflow notifications it receives are
 * dropped.
 */
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace Workflow.Tests;

/// <summary>
/// What a host gives the engine: services it does not use stay null. The net48 tests build this file too.
/// </summary>
internal sealed class EngineHost : ICanCreateExecutionContexts, ISessionContext, IEventReceiver
{
    public Formatter Formatter => null;
    /// <summary>
    /// Every packing context this host creates uses this same writer.
    /// </summary>
    public Writer Writer { get; } = new JsonDotNetWriter();
    public IUnpackingTypeResolver TypeResolver => null;
    public string LanguageCode => "en";
    public UserIdentity UserIdentity { get; } = new UserIdentity("tester");
    public IEnumerable<string> UserRoles => Array.Empty<string>();
    public IWorkflowSupplier WorkflowSupplier => null;
    public TimeZoneInfo LocalTimeZone => TimeZoneInfo.Utc;
    /// <summary>
    /// Set with an object initializer; it stays null unless a test supplies a platform.
    /// </summary>
    public ISQLitePlatform SQLitePlatform { get; init; }

    public PackingContext CreatePackingContext() => new PackingContext(Writer, FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);

    /// <summary>
    /// Forwards to the other overload with Guid.Empty as the application package id.
    /// </summary>
    public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity,
        IWorkflowSupplier workflowSupplier, bool preventUserGoBack = false, bool preventUserToPause = false)
        => CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, Guid.Empty, preventUserGoBack, preventUserToPause);

    /// <summary>
    /// The execution identity is passed twice, as the context's identity and again further on; the
    /// stores are in memory (InMemoryTreasurer, the in-memory table factory, the empty trinket
    /// space) and the client type is Machine.
    /// </summary>
    public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity,
        IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack = false, bool preventUserToPause = false)
        => new(new ElbeRix.Flow.Engine.Context.ExecutionContext(executionIdentity, processIdentity, this, workflowSupplier, null, new DataNodeExecutor(), this,
            null, null, null, null, new InMemoryTreasurer(), TableTrinketFactory.StoreInMemoryFactory(), EmptyTrinketSpace.Instance,
            WorkflowClientTypes.Machine, false, false, false, executionIdentity, null, _ => false, null, preventUserGoBack,
            preventUserToPause, new UsedTrinketsFinder()));

    /// <summary>
    /// Every call returns a new random Guid.
    /// </summary>
    public Guid CreateUniqueExecutionIdentity() => Guid.NewGuid();

    /// <summary>
    /// Log points are accepted and discarded, completing at once.
    /// </summary>
    public Task RegisterLogPoint(Guid executionIdentifier, Guid workflowIdentifier, string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane) => Task.CompletedTask;

    /// <summary>
    /// End-of-workflow notices are likewise discarded.
    /// </summary>
    public Task RegisterEndWorkflow(Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string login, IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity) => Task.CompletedTask;
}
