/*
 * Defines layout changes as records: children added under a parent id, or one element given a new
 * layout.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public abstract record LayoutMutation
{
    public sealed record AddedChildren(NavAppElementId ParentId, IReadOnlyList<IElementInstance> Added) : LayoutMutation;

    /// <summary>
    /// Carries a whole replacement Layout, not a delta.
    /// </summary>
    public sealed record Repositioned(NavAppElementId ElementId, Layout NewLayout) : LayoutMutation;
}
