/*
 * Turns a laid-out flex build tree into element instances that carry final positions, sizes and
 * properties. Build dispatches on the source element type and recurses through BuildChildren,
 * which pairs child entries with child layout results by position. Containers whose config sets
 * scroll overflow take the scrollable path. That path either reuses an earlier instance supplied
 * by the optional reuse callback, updating only its layout, or measures the inner content
 * separately through ScrollInnerLayout.
 */
using System.Drawing;
using Client.Core.Execution;
using Client.Glossary;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Projection;

internal sealed class ElementInstanceBuilder
{
    private const string ColorPropertyKey = "color";
    private const string ValuePropertyKey = "value";

    private readonly LayoutPassRunner _layoutPassRunner;
    /// <summary>
    /// Optional lookup of an existing scrollable instance by element id string; when it is null, or
    /// returns null, scrollables are built fresh.
    /// </summary>
    private readonly Func<string, ScrollableContainerElementInstance>? _reuseScroll;

    public ElementInstanceBuilder(
        LayoutPassRunner layoutPassRunner,
        Func<string, ScrollableContainerElementInstance>? reuseScroll = null)
    {
        _layoutPassRunner = layoutPassRunner;
        _reuseScroll = reuseScroll;
    }

    /// <summary>
    /// Returns a new builder that shares the same layout runner and leaves this one unchanged, so a
    /// builder without reuse stays usable alongside it.
    /// </summary>
    public ElementInstanceBuilder WithReuse(Func<string, ScrollableContainerElementInstance> reuseScroll)
        => new(_layoutPassRunner, reuseScroll);

    /// <summary>
    /// Returns null for element types not handled below and for rectangles or toggles that have no
    /// config, so such elements drop out of their parent's children. Repeaters get no layout of
    /// their own; only their children are built, from the layout's children.
    /// </summary>
    public IElementInstance? Build(
        FlexBuildNode buildNode,
        global::Client.Shared.FlexboxEngine.FlexLayoutResult layoutResult,
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configs)
    {
        var layout = ToLayout(layoutResult);
        var source = buildNode.Source.Element;

        switch (source)
        {
            case NavAppRepeaterElement:
                return new RepeaterElementInstance(
                    source.Id,
                    BuildChildren(buildNode.ChildEntries, layoutResult.Children, configs));

            case NavAppContainerElement:
                // A container counts as scrollable only when it has a config whose overflow style
                // is Scroll; otherwise it is built as a plain container.
                if (IsScrollable(source, configs))
                {
                    return ReuseOrBuildScrollable(buildNode, layoutResult, configs, layout);
                }

                return new ContainerElementInstance(
                    source.Id,
                    layout,
                    BuildChildren(buildNode.ChildEntries, layoutResult.Children, configs));

            case NavAppRectangleElement:
                return configs.TryGetValue(source.Id, out var rectCfg)
                    ? new RectangleElementInstance(source.Id, layout, GetColor(rectCfg.Properties))
                    : null;

            case NavAppToggleElement:
                return configs.TryGetValue(source.Id, out var toggleCfg)
                    ? new ToggleElementInstance(source.Id, layout, GetToggleValue(toggleCfg.Properties))
                    : null;

            default:
                return null;
        }
    }

    private ScrollableContainerElementInstance ReuseOrBuildScrollable(
        FlexBuildNode buildNode,
        global::Client.Shared.FlexboxEngine.FlexLayoutResult layoutResult,
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configs,
        Layout layout)
    {
        // A reused instance keeps its children, content size, bounds and axis; only the layout is
        // replaced with this pass's result, so its content is not measured again.
        var reused = _reuseScroll?.Invoke((string)buildNode.Source.Element.Id);
        if (reused is not null)
        {
            return reused with { Layout = layout };
        }

        return BuildScrollableContainer(buildNode, layoutResult, configs, layout);
    }

    private ScrollableContainerElementInstance BuildScrollableContainer(
        FlexBuildNode buildNode,
        global::Client.Shared.FlexboxEngine.FlexLayoutResult outerResult,
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configs,
        Layout layout)
    {
        // The container's outer laid-out width and height become the bounds against which the
        // inner content is measured.
        var bounded = new SizeF(outerResult.Width, outerResult.Height);
        return BuildScrollableFromSubtree(buildNode, layout, bounded, configs);
    }

    public ScrollableContainerElementInstance BuildScrollableFromSubtree(
        FlexBuildNode buildNode,
        Layout layout,
        SizeF bounded,
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configs)
    {
        // Requires a config for the element; on the Build path IsScrollable has already checked
        // that. The flex direction decides the scroll axis the content is measured along.
        var scrollAxis = LayoutPassRunner.ToScrollAxis(configs[buildNode.Source.Element.Id].Style.FlexDirection);

        var (innerResult, contentSize) =
            ScrollInnerLayout.Measure(_layoutPassRunner, buildNode.FlexNode, scrollAxis, bounded);

        return BuildScrollableFromSubtree(buildNode, layout, bounded, configs, innerResult, contentSize);
    }

    /// <summary>
    /// Overload for callers that already have the inner layout and content size. Children are built
    /// from the inner result's children, not from the outer layout.
    /// </summary>
    public ScrollableContainerElementInstance BuildScrollableFromSubtree(
        FlexBuildNode buildNode,
        Layout layout,
        SizeF bounded,
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configs,
        global::Client.Shared.FlexboxEngine.FlexLayoutResult innerResult,
        SizeF contentSize)
    {
        var scrollAxis = LayoutPassRunner.ToScrollAxis(configs[buildNode.Source.Element.Id].Style.FlexDirection);
        var children = BuildChildren(buildNode.ChildEntries, innerResult.Children, configs);

        return new ScrollableContainerElementInstance(
            buildNode.Source.Element.Id,
            layout,
            contentSize,
            bounded,
            scrollAxis,
            children);
    }

    private static bool IsScrollable(NavAppElement source, IReadOnlyDictionary<NavAppElementId, ElementConfig> configs)
        => configs.TryGetValue(source.Id, out var cfg) && cfg.Style.Overflow == global::Client.Shared.FlexboxEngine.FlexOverflow.Scroll;

    private List<IElementInstance> BuildChildren(
        IReadOnlyList<FlexChildEntry> entries,
        IReadOnlyList<global::Client.Shared.FlexboxEngine.FlexLayoutResult> childLayouts,
        IReadOnlyDictionary<NavAppElementId, ElementConfig> configs)
    {
        // childIndex walks childLayouts in step with the entries. Each direct child and each
        // flattened repeater child takes the next slot even when its Build returns null, which
        // keeps later children aligned with their layouts. Example: entries [A, group(B1, B2), C]
        // with layouts [L0, L1, L2, L3] give A L0, B1 L1, B2 L2, C L3.
        var instances = new List<IElementInstance>(entries.Count);
        var childIndex = 0;

        foreach (var entry in entries)
        {
            switch (entry)
            {
                case FlexChildEntry.DirectChild direct:
                    // When the layouts run out the entry is skipped. This break only leaves the
                    // switch, so the loop goes on and later direct children are skipped the same
                    // way.
                    if (childIndex >= childLayouts.Count)
                    {
                        break;
                    }
                    var childLayout = childLayouts[childIndex++];
                    var instance = Build(direct.Node, childLayout, configs);
                    if (instance is not null)
                    {
                        instances.Add(instance);
                    }
                    break;

                case FlexChildEntry.RepeaterGroup rg:
                    // Repeater children sit among the parent's flex children, so they use up the
                    // parent's layout slots and are regrouped here under one repeater instance.
                    var groupInstances = new List<IElementInstance>(rg.FlattenedChildren.Count);
                    foreach (var flatChild in rg.FlattenedChildren)
                    {
                        if (childIndex >= childLayouts.Count)
                        {
                            break;
                        }
                        var fcLayout = childLayouts[childIndex++];
                        var fcInstance = Build(flatChild, fcLayout, configs);
                        if (fcInstance is not null)
                        {
                            groupInstances.Add(fcInstance);
                        }
                    }
                    // The group is added even when it is empty, for example when no layouts were
                    // left, so the repeater still appears among its parent's children.
                    instances.Add(new RepeaterElementInstance(rg.Repeater.Element.Id, groupInstances));
                    break;
            }
        }

        return instances;
    }

    private static Layout ToLayout(global::Client.Shared.FlexboxEngine.FlexLayoutResult r)
        => new(r.X, r.Y, r.Width, r.Height,
            ToEdgeSizes(r.Margin), ToEdgeSizes(r.Border), ToEdgeSizes(r.Padding));

    /// <summary>
    /// Keeps the flex engine's Left, Top, Right, Bottom order.
    /// </summary>
    private static EdgeSizes ToEdgeSizes(global::Client.Shared.FlexboxEngine.FlexEdgeSizes e)
        => new(e.Left, e.Top, e.Right, e.Bottom);

    private static Color GetColor(IReadOnlyDictionary<string, Value> properties)
    {
        // A missing color, a non-text value, or a string that ColorTranslator.FromHtml cannot
        // parse all fall back to Transparent, so a bad color never stops the build.
        if (!properties.TryGetValue(ColorPropertyKey, out var v) || !v.IsText(out var raw))
        {
            return Color.Transparent;
        }

        try
        {
            return ColorTranslator.FromHtml(raw);
        }
        catch
        {
            return Color.Transparent;
        }
    }

    /// <summary>
    /// True only when the value key holds a boolean true; a missing or non-boolean value gives
    /// false.
    /// </summary>
    private static bool GetToggleValue(IReadOnlyDictionary<string, Value> properties)
        => properties.TryGetValue(ValuePropertyKey, out var v) && v.IsBoolean(out var b) && b;
}
