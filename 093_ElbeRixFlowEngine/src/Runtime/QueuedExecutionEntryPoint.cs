/*
 * Immutable record pairing a start step and resolved name with variable values and a creation
 * time.
 */
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Runtime;

public record QueuedExecutionEntryPoint(StepId StartStepId, string ResolvedName, IEnvironment<Value> Values, DateTimeOffset CreatedAt);
