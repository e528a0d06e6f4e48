using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Expression;

/// <summary>
/// Constructs the evaluation <see cref="IEnvironment"/> for a nav-app layout pass. The layout
/// environment root uses <c>width</c> / <c>height</c> for viewport bounds; each repeater branch
/// extends that root with its item variable (see <see cref="ExtendWithItem"/>).
/// </summary>
internal static class EvaluationEnvironmentBuilder
{
    // The Flow context names its viewport bounds `width` / `height`.
    private const string EnvironmentWidthKey = "width";
    private const string EnvironmentHeightKey = "height";

    // Name of the root variable under which the width/height record is bound (`environment.width`).
    private const string EnvironmentKey = "environment";

    public static IEnvironment<Value> Build(float viewportWidth, float viewportHeight)
    {
        Value environmentValue = ValueFactory.Instance.Record(new Dictionary<string, Value>
        {
            [EnvironmentWidthKey] = ValueFactory.Instance.Number((decimal)viewportWidth),
            [EnvironmentHeightKey] = ValueFactory.Instance.Number((decimal)viewportHeight)
        });

        SingletonEnvironment<Value> root = new SingletonEnvironment<Value>(EnvironmentKey, environmentValue);
        // The environment record is the outermost binding; item bindings added later are layered
        // on top of it.
        return EmptyEnvironment<Value>.Instance.Extend(root);
    }

    /// <summary>
    /// Extends <paramref name="environment"/> with a per-branch binding for a repeater item.
    /// </summary>
    public static IEnvironment<Value> ExtendWithItem(
        IEnvironment<Value> environment,
        string itemVariableName,
        Value item)
    {
        SingletonEnvironment<Value> itemBinding = new SingletonEnvironment<Value>(
            itemVariableName,
            item);
        // The item binding is layered on top of the given environment, so an item variable named
        // `environment` hides the viewport record inside that branch.
        return environment.Extend(itemBinding);
    }
}
