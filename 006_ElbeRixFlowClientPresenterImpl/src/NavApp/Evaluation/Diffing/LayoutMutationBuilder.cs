/*
 * Compares two versions of a scrollable container tree by element id and reports layout mutations:
 * newly appearing elements, grouped under the parent they render in, and matched elements whose
 * layout changed. The previous tree is first indexed flat by id, then the next tree is walked
 * depth-first. Repeaters are transparent, so their children count as children of the nearest
 * non-repeater ancestor. Added groups come first, in the order their parent was first seen,
 * followed by repositions in walk order. Removed elements produce no mutation.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Diffing;

internal static class LayoutMutationBuilder
{
    public static IReadOnlyList<LayoutMutation> Build(
        ScrollableContainerElementInstance previous,
        ScrollableContainerElementInstance next)
    {
        // The index includes every descendant, so an element that moved to another parent still
        // matches by id and is not reported as added.
        var previousById = new Dictionary<NavAppElementId, IElementInstance>();
        Index(previous.Children, previousById);

        var addedByParent = new Dictionary<NavAppElementId, List<IElementInstance>>();
        var addedOrder = new List<NavAppElementId>();
        var repositioned = new List<LayoutMutation>();

        void WalkNext(IReadOnlyList<IElementInstance> children, NavAppElementId renderedParentId)
        {
            foreach (var child in children)
            {
                if (child is RepeaterElementInstance repeater)
                {
                    // Passes the enclosing rendered parent instead of the repeater's id. For
                    // example, a new item in a repeater inside container C is buffered under C.
                    WalkNext(repeater.Children, renderedParentId);
                    continue;
                }

                // The subtree of an added element is not walked, so its descendants are not
                // reported separately; they arrive with the added element itself.
                if (!previousById.TryGetValue(child.Id, out var previousChild))
                {
                    if (!addedByParent.TryGetValue(renderedParentId, out var buffer))
                    {
                        buffer = [];
                        addedByParent[renderedParentId] = buffer;
                        addedOrder.Add(renderedParentId);
                    }
                    buffer.Add(child);
                    continue;
                }

                // Only elements whose previous and next versions both carry a layout can be
                // repositioned; all other element types are never reported here.
                if (TryGetLayout(previousChild, out var previousLayout) &&
                    TryGetLayout(child, out var nextLayout) &&
                    !Equals(previousLayout, nextLayout))
                {
                    repositioned.Add(new LayoutMutation.Repositioned(child.Id, nextLayout));
                }

                // Only matched elements are descended into, and they become the rendered parent
                // for their own new children.
                WalkNext(GetChildren(child), child.Id);
            }
        }

        WalkNext(next.Children, next.Id);

        // Each parent produces exactly one AddedChildren mutation, holding its new elements in
        // walk order.
        var mutations = addedOrder
            .Select(parentId => (LayoutMutation)new LayoutMutation.AddedChildren(parentId, addedByParent[parentId]))
            .ToList();
        mutations.AddRange(repositioned);
        return mutations;
    }

    private static void Index(
        IReadOnlyList<IElementInstance> children,
        Dictionary<NavAppElementId, IElementInstance> byId)
    {
        foreach (var child in children)
        {
            // If an id appears twice in the previous tree, the later element overwrites the
            // earlier one.
            byId[child.Id] = child;
            Index(GetChildren(child), byId);
        }
    }

    /// <summary>
    /// Only containers, scrollable containers and repeaters have children; every other element is
    /// treated as a leaf.
    /// </summary>
    private static IReadOnlyList<IElementInstance> GetChildren(IElementInstance element) => element switch
    {
        ContainerElementInstance c => c.Children,
        ScrollableContainerElementInstance c => c.Children,
        RepeaterElementInstance c => c.Children,
        _ => []
    };

    private static bool TryGetLayout(IElementInstance element, out Layout layout)
    {
        switch (element)
        {
            case ContainerElementInstance c:
                layout = c.Layout; return true;
            case ScrollableContainerElementInstance c:
                layout = c.Layout; return true;
            case RectangleElementInstance c:
                layout = c.Layout; return true;
            case ToggleElementInstance c:
                layout = c.Layout; return true;
            default:
                // Layout.Empty only fills the out parameter; callers ignore it because the method
                // returns false.
                layout = Layout.Empty;
                return false;
        }
    }
}
