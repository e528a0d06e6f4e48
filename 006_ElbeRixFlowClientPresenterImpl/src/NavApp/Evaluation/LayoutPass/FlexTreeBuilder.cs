using System.Drawing;
using Client.Core.Execution;
using Client.Glossary;
using Client.Shared.FlexboxEngine;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;

/// <summary>
/// Builds a <see cref="FlexNode"/> tree from a <see cref="ResolvedElement"/> tree using
/// <see cref="NavAppElementId"/> as the key into the pre-computed config map. No JSON parsing —
/// the config map was already built by <see cref="LayoutDefinitionParser"/>.
///
/// A new <see cref="FlexNode"/> tree is built per pass so per-pass constraint mutations
/// (e.g. intrinsic vs pinned widths) do not leak between passes.
/// </summary>
internal class FlexTreeBuilder
{
    private readonly IReadOnlyDictionary<NavAppElementId, ElementConfig> _configByElementId;
    private readonly NavAppComponentSizeProvider _componentSizes;

    /// <summary>
    /// Optional callback consulted on each <see cref="NavAppContainerElement"/> during tree
    /// construction. When it returns a non-null <see cref="FlexSize"/>, the container is replaced by
    /// a leaf whose measure function returns that fixed size, so its children are not part of
    /// the built tree.
    /// </summary>
    private readonly Func<NavAppElementId, FlexSize?>? _substituteFixedSize;

    public FlexTreeBuilder(
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configByElementId,
        NavAppComponentSizeProvider componentSizes,
        Func<NavAppElementId, FlexSize?>? substituteFixedSize = null)
    {
        _configByElementId = configByElementId;
        _componentSizes = componentSizes;
        _substituteFixedSize = substituteFixedSize;
    }

    /// <summary>
    /// Builds the root <see cref="FlexBuildNode"/>. A root <see cref="NavAppRepeaterElement"/>
    /// is treated as a transparent passthrough: its children are flattened as direct children
    /// of a synthetic container with default style, because root-scope repeaters produce a
    /// multi-element body (not a wrapping visual node).
    /// </summary>
    public FlexBuildNode BuildRoot(ResolvedElement element)
    {
        // Only the root repeater is flattened here; a root of any other unsupported kind makes
        // Build return null, which this method passes straight back despite its non-null return
        // type.
        if (element.Element is NavAppRepeaterElement)
        {
            var body = FlattenRepeaterChildren(element.Children);
            var childEntries = body.Select(n => (FlexChildEntry)new FlexChildEntry.DirectChild(n)).ToList();
            // Flex children are taken from the same flattened list as the child entries, so the
            // two stay index-aligned.
            FlexNode[] flexChildren = [.. body.Select(n => n.FlexNode)];
            var root = FlexNode.Container(FlexStyleDefaults.Default, flexChildren);
            return new FlexBuildNode(root, element, childEntries);
        }

        return Build(element);
    }

    private FlexBuildNode? Build(ResolvedElement element)
    {
        if (element.Element is NavAppContainerElement)
        {
            FlexSize? substitute = _substituteFixedSize?.Invoke(element.Element.Id);
            // A substitute applies only when the container also has a config entry; without one
            // the container falls through to BuildContainer, which returns null for a missing
            // config, so the element is dropped either way.
            if (substitute is { } fixedSize && _configByElementId.TryGetValue(element.Element.Id, out var substituteConfig))
            {
                // Leaf (not Fixed) because flexy_core's layout() dispatcher matches Fixed before checking
                // any_set, bypassing our explicit sizing.
                var fixedLeaf = FlexNode.Leaf(
                    substituteConfig.Style,
                    (_, _, _, _) => fixedSize);
                // The substituted leaf has no child entries, so none of the container's resolved
                // children get flex nodes or layout results in this pass.
                return new FlexBuildNode(fixedLeaf, element, []);
            }
        }

        // Elements of any other kind build no node and are silently left out of the parent's
        // children.
        return element.Element switch
        {
            NavAppContainerElement => BuildContainer(element),
            NavAppRectangleElement => BuildRectangle(element),
            NavAppToggleElement => BuildToggle(element),
            _ => null
        };
    }

    private FlexBuildNode? BuildRectangle(ResolvedElement element)
    {
        if (!_configByElementId.TryGetValue(element.Element.Id, out var config))
        {
            return null;
        }

        // Rectangle with empty-children layout: concrete Width/Height from the JSON `Size` field
        // is parsed into config.Style by LayoutDefinitionParser. Treat as a leaf so the engine
        // calls our measure function; intrinsic size is zero so the pinned dim drives the box.
        var node = FlexNode.Leaf(
            config.Style,
            (_, _, _, _) => new FlexSize(0f, 0f));
        return new FlexBuildNode(node, element, []);
    }

    private FlexBuildNode? BuildToggle(ResolvedElement element)
    {
        if (!_configByElementId.TryGetValue(element.Element.Id, out var config))
        {
            return null;
        }

        var measurePixels = _componentSizes.SizeOf(NavAppComponentType.Toggle);
        if (measurePixels is not { } m)
        {
            // No client-side size for Toggle — propagate failure.
            return null;
        }

        // The measure function keeps returning the client size even when the JSON pinned a
        // different Width or Height; the pinned style values take precedence in that case.
        var measured = new FlexSize(m.Width, m.Height);

        // Toggle is always a leaf; override Width/Height to Points from the client renderer
        // unless the layout JSON already pinned them.
        var toggleStyle = config.Style with { };
        if (config.Style.Width.IsAuto)
        {
            toggleStyle.Width = FlexValue.Point(m.Width);
        }

        if (config.Style.Height.IsAuto)
        {
            toggleStyle.Height = FlexValue.Point(m.Height);
        }

        var node = FlexNode.Leaf(
            toggleStyle,
            (_, _, _, _) => measured);
        return new FlexBuildNode(node, element, []);
    }

    private FlexBuildNode? BuildContainer(ResolvedElement element)
    {
        if (!_configByElementId.TryGetValue(element.Element.Id, out var config))
        {
            return null;
        }

        var childEntries = new List<FlexChildEntry>(element.Children.Count);
        var flexChildren = new List<FlexNode>(element.Children.Count);

        foreach (var child in element.Children)
        {
            AddChildEntry(child, childEntries, flexChildren);
        }

        var container = FlexNode.Container(config.Style, [.. flexChildren]);
        return new FlexBuildNode(container, element, childEntries);
    }

    /// <summary>
    /// Builds a single body child and appends it to the container's flex children. Repeaters
    /// contribute a `RepeaterGroup` entry plus one flex child per descendant; all other elements
    /// build at most one node.
    /// </summary>
    private void AddChildEntry(
        ResolvedElement child,
        List<FlexChildEntry> childEntries,
        List<FlexNode> flexChildren)
    {
        if (child.Element is NavAppRepeaterElement)
        {
            var groupChildren = FlattenRepeaterChildren(child.Children);
            // A single RepeaterGroup entry maps to several flex children, so child entries and
            // flex children are not one-to-one; consumers must walk the group's count to stay
            // aligned.
            childEntries.Add(new FlexChildEntry.RepeaterGroup(child, groupChildren));
            foreach (var gc in groupChildren)
            {
                flexChildren.Add(gc.FlexNode);
            }

            return;
        }

        var built = Build(child);
        if (built is null)
        {
            return;
        }

        childEntries.Add(new FlexChildEntry.DirectChild(built));
        flexChildren.Add(built.FlexNode);
    }

    /// <summary>
    /// Recursively flattens direct or transitively nested repeater elements into a flat list
    /// of branch-built nodes. Used both for root-scope and container-scope repeaters.
    /// </summary>
    private List<FlexBuildNode> FlattenRepeaterChildren(IReadOnlyList<ResolvedElement> children)
    {
        var result = new List<FlexBuildNode>(children.Count);
        foreach (var child in children)
        {
            if (child.Element is NavAppRepeaterElement)
            {
                // Nested repeaters add no grouping of their own; their items land in the enclosing
                // list in source order.
                result.AddRange(FlattenRepeaterChildren(child.Children));
                continue;
            }

            var node = Build(child);
            if (node is not null)
            {
                result.Add(node);
            }
        }

        return result;
    }
}
