using Client.Shared.FlexboxEngine;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

/// <summary>
/// Per-element config: inline style and snapshot properties.
/// </summary>
internal sealed record ElementConfig(
    FlexStyle Style,
    IReadOnlyDictionary<string, Value> Properties);
