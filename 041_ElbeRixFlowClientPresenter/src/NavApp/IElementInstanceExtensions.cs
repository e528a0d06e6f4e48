/*
 * Rebuilds an immutable element tree so that every node whose Id equals the replacement's Id is
 * swapped for it. Container, scrollable container and repeater nodes are copied with new child
 * arrays, and any other node that does not match is returned as is.
 */
namespace ElbeRix.Flow.Client.Presenter.NavApp;

public static class IElementInstanceExtensions
{
    /// <summary>
    /// Replaces an ElementInstance within element hierarchy.
    /// </summary>
    /// <param name="root">Element provided on root container level.</param>
    /// <param name="replacement">Substitutes an instance in element hierarchy.</param>
    public static IElementInstance Replace(this IElementInstance root, IElementInstance replacement) =>
        root.Id == replacement.Id ? replacement : root switch
        {
            ContainerElementInstance container => container with
            {
                Children = ReplaceInChildren(container.Children, replacement)
            },
            ScrollableContainerElementInstance scrollabe => scrollabe with
            {
                Children = ReplaceInChildren(scrollabe.Children, replacement)
            },
            RepeaterElementInstance repeater => repeater with
            {
                Children = ReplaceInChildren(repeater.Children, replacement)
            },
            _ => root
        };

    private static IElementInstance[] ReplaceInChildren(IReadOnlyList<IElementInstance> children,
        IElementInstance replacement)
    {
        // Writing into a fresh array leaves the original child list unchanged.
        var array = new IElementInstance[children.Count];
        for (var i = 0; i < children.Count; i++)
        {
            array[i] = children[i].Replace(replacement);
        }
        return array;
    }
}
