namespace ElbeRix.Flow.Client.Presenter.NavApp;

/// <summary>
/// Evaluates FlowScript expressions for NavApp elements.
/// </summary>
public interface IFlowScriptExpressionEvaluator
{
    /// <summary>
    /// Evaluate the given expression and return its result as a dictionary.
    /// </summary>
    ValueTask<IReadOnlyDictionary<string, object?>> EvaluateAsync(string expression, CancellationToken cancellationToken = default);
}
