/*
 * Carries build state down the resolved-tree walk: the nearest scroll ancestor with its parent's
 * style, plus an optional repeater store and scroll collector.
 */
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;


internal readonly record struct AncestorContext(
    ScrollAxis ScrollableAncestorAxis,
    global::Client.Glossary.NavAppElementId ScrollableAncestorId,
    global::Client.Shared.FlexboxEngine.FlexStyle ParentStyle);

internal readonly record struct BuildContext(
    AncestorContext? Ancestor,
    RepeaterMaterializationStore? Store,
    ScrollContainerCollector? Collector)
{
    /// <summary>
    /// Has no ancestor and no store, so a repeater built under it never takes the lazy path.
    /// </summary>
    public static BuildContext Plain => new(null, null, null);
}
