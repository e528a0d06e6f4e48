using Client.Core.Execution;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

/// <summary>
/// An expanded element subtree. References program source (never copies it);
/// carries no style or properties.
/// </summary>
internal sealed record ResolvedElement(
    NavAppElement Element,
    IReadOnlyList<ResolvedElement> Children);
