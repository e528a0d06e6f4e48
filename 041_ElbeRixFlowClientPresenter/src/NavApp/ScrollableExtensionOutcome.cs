/*
 * Describes the result of trying to extend a scrollable container: the request was merged with
 * another, the container has no more content, or new layout mutations and subtree were produced.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public abstract record ScrollableExtensionOutcome
{
    public sealed record CoalescedNoop() : ScrollableExtensionOutcome;
    
    public sealed record Exhausted(NavAppElementId ScrollContainerId) : ScrollableExtensionOutcome;
    
    public sealed record Extended(
        NavAppElementId ScrollContainerId,
        IReadOnlyList<LayoutMutation> Mutations,
        ScrollableContainerElementInstance NewSubtree)
        : ScrollableExtensionOutcome;
}
