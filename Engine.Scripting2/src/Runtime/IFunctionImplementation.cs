using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// What a function value runs when a script calls it.
/// </summary>
public interface IFunctionImplementation
{
    /// <summary>
    /// The function's type, normally a function type.
    /// </summary>
    Tau Type { get; }

    ValueTask<Value> Invoke(IReadOnlyList<Value> arguments, IFunctionCallContext context);
}

/// <summary>
/// What the evaluator passes along with the arguments of a call.
/// </summary>
public interface IFunctionCallContext
{
    CancellationToken CancellationToken { get; }
}
