namespace Engine.Scripting2.Runtime;

/// <summary>
/// Values, modules and options for evaluating several expressions alike. It owns a cancellation
/// source linked to the given token; after Dispose releases it, evaluations still running no
/// longer follow that token.
/// </summary>
public sealed class EvaluationEnvironment : IDisposable
{
    private readonly CancellationTokenSource _cancellation;

    private EvaluationEnvironment(IEnvironment<Value> values, IEnvironment<IModule<Value>> modules, RuntimeOptions options,
        CancellationToken cancellationToken)
    {
        Values = values;
        Modules = modules;
        Options = options;
        _cancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        CancellationToken = _cancellation.Token;
    }

    public static EvaluationEnvironment FromEnvironment(IEnvironment<Value> values, IEnvironment<IModule<Value>> modules,
        RuntimeOptions runtimeOptions, CancellationToken cancellationToken = default)
        => new(values, modules, runtimeOptions, cancellationToken);

    internal IEnvironment<Value> Values { get; }

    internal IEnvironment<IModule<Value>> Modules { get; }

    internal RuntimeOptions Options { get; }

    internal CancellationToken CancellationToken { get; }

    public void Dispose() => _cancellation.Dispose();
}
