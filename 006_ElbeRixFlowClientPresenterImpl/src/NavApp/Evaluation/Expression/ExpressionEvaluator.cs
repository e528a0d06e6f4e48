using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Expression;

/// <summary>
/// Scoped evaluation helpers used by <see cref="NavAppEvaluator"/>. Each entry point returns
/// an empty record / empty sequence / empty <see cref="Maybe{T}"/> rather than throwing;
/// evaluation failures are caught and surface as an empty <see cref="Maybe{T}"/>.
/// </summary>
internal static class ExpressionEvaluator
{
    private static async ValueTask<global::Engine.Scripting2.Maybe<Value>> TryEvaluate(
        FlowExpression expression,
        IEnvironment<Value> environment)
    {
        try
        {
            Value result = await Evaluator.Eval(expression, environment);
            return new global::Engine.Scripting2.Maybe<Value>(result);
        }
        catch
        {
            return default(global::Engine.Scripting2.Maybe<Value>);
        }
    }

    /// <summary>
    /// Evaluates a property expression into a name → value dictionary. Returns an empty dictionary
    /// when the expression is non-record or evaluation fails.
    /// </summary>
    public static async ValueTask<IReadOnlyDictionary<string, Value>> EvaluateProperties(
        FlowExpression expression,
        IEnvironment<Value> environment)
    {
        global::Engine.Scripting2.Maybe<Value> result = await TryEvaluate(expression, environment);
        IReadOnlyDictionary<string, Value>? properties = null;
        // IsRecord fills properties only on success, so the null seed is never returned.
        if (result.TryGetValue(out Value value) && value.IsRecord(ref properties))
        {
            return properties;
        }

        return new Dictionary<string, Value>();
    }

    /// <summary>
    /// Evaluates a repeater's source expression into an ordered list of items.
    /// Returns an empty list when the source is not a sequence or evaluation fails.
    /// </summary>
    public static async ValueTask<IReadOnlyList<Value>> EvaluateSourceSequence(
        FlowExpression sourceExpression,
        IEnvironment<Value> environment)
    {
        global::Engine.Scripting2.Maybe<Value> result = await TryEvaluate(sourceExpression, environment);
        IAsyncEnumerable<Value>? sequence = null;
        if (result.TryGetValue(out Value value) && value.IsSequence(ref sequence))
        {
            // The whole async sequence is materialised here; any exception thrown while
            // enumerating is not caught by TryEvaluate and propagates to the caller.
            return await sequence.ToListAsync();
        }

        // A non-sequence value and a failed evaluation both yield the same empty list, which
        // callers can't tell apart from a genuinely empty source.
        return Array.Empty<Value>();
    }

    /// <summary>
    /// Evaluates a repeater's item transform. Returns an empty <see cref="Maybe{T}"/> when
    /// the transform itself fails — callers (specifically the repeater) must keep the item but
    /// fall back to evaluating the item variant against the outer scope.
    /// </summary>
    public static ValueTask<global::Engine.Scripting2.Maybe<Value>> TryEvaluateItemTransform(
        FlowExpression itemTransform,
        IEnvironment<Value> itemEnvironment)
        => TryEvaluate(itemTransform, itemEnvironment);
}
