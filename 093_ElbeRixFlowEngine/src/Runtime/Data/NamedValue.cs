using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.Data;

/// <summary>
/// Represents a named value used for variable seeding in a workflow execution context.
/// </summary>
/// <param name="Name">The name of the variable, used as the key in seed values dictionaries.</param>
/// <param name="Value">The runtime value to assign to the named variable.</param>
public readonly record struct NamedValue(string Name, Value Value);
