/*
 * Read-only value record that bundles variable values, a trail of step instances and the stored
 * previous resting state.
 */
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime;

public readonly record struct RestingStateContext(
    IEnvironment<Value> Values,
    WorkflowStepInstance[] Trail,
    Storable<RestingState> PreviousState);
