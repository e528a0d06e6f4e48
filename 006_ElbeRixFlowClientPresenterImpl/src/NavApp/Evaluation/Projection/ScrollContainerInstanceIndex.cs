/*
 * Walks an element instance tree once and records each scroll container it reaches under its id,
 * so later lookups by id need no further traversal. From builds the dictionary through Collect,
 * and the two Try methods only read it.
 */
using System.Drawing;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Projection;

/// <summary>
/// Index from element id to the scroll container instances existing in an
/// element instance tree, built with a single walk.
/// </summary>
internal sealed class ScrollContainerInstanceIndex
{
    private readonly IReadOnlyDictionary<string, ScrollableContainerElementInstance> _byId;

    private ScrollContainerInstanceIndex(IReadOnlyDictionary<string, ScrollableContainerElementInstance> byId)
    {
        _byId = byId;
    }

    public static ScrollContainerInstanceIndex From(IElementInstance root)
    {
        var byId = new Dictionary<string, ScrollableContainerElementInstance>();
        Collect(root, byId);
        return new ScrollContainerInstanceIndex(byId);
    }

    public bool TryGetBoundedSize(string id, out SizeF boundedSize)
    {
        if (_byId.TryGetValue(id, out var instance))
        {
            boundedSize = instance.BoundedSize;
            return true;
        }

        // A miss yields an empty size, with zero width and height.
        boundedSize = default;
        return false;
    }

    public bool TryGetInstance(string id, out ScrollableContainerElementInstance instance)
    {
        return _byId.TryGetValue(id, out instance!);
    }

    /// <summary>
    /// Descends only through scroll containers, plain containers and repeaters. Any other instance
    /// type ends the walk at that node, so scroll containers below it are not indexed. When an id
    /// repeats, the instance visited last is kept.
    /// </summary>
    private static void Collect(IElementInstance instance, Dictionary<string, ScrollableContainerElementInstance> byId)
    {
        switch (instance)
        {
        case ScrollableContainerElementInstance scrollContainer:
            byId[scrollContainer.Id] = scrollContainer;
            foreach (var child in scrollContainer.Children) Collect(child, byId);
            break;
        case ContainerElementInstance container:
            foreach (var child in container.Children) Collect(child, byId);
            break;
        case RepeaterElementInstance repeater:
            foreach (var child in repeater.Children) Collect(child, byId);
            break;
        }
    }
}
