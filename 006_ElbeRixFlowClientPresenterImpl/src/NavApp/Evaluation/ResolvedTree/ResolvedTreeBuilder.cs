/*
 * Turns a NavApp element tree into ResolvedElement nodes plus a per-id ElementConfig map by
 * recursing through Evaluate, which dispatches on the element's type. Containers evaluate their
 * properties and hand a BuildContext to their children that records the nearest scroll container
 * and the parent's style. Repeaters under an eligible scroll ancestor are rebuilt from the shared
 * RepeaterMaterializationStore instead of being evaluated; all others go through
 * RepeaterMaterializer, which receives Evaluate as its callback. Containers and leaves write their
 * configs into the one dictionary that the caller receives.
 */
using Client.Core.Execution;
using Client.Glossary;
using Client.Shared.FlexboxEngine;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Expression;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization;
using ElbeRix.Flow.Client.Presenter.NavApp;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

/// <summary>
/// Walks a resolved NavApp element tree, evaluates each element's expression
/// against the given environment, and builds the parallel configuration
/// dictionary alongside a nested <see cref="ResolvedElement"/> tree holding the
/// evaluated child lists.
/// </summary>
internal sealed class ResolvedTreeBuilder
{
    public RepeaterMaterializer RepeaterMaterializer => _repeaterMaterializer;

    public ResolvedTreeBuilder()
    {
        // Evaluate is passed in as a delegate, so the materializer reaches elements through this
        // builder's dispatch.
        _repeaterMaterializer = new RepeaterMaterializer(Evaluate);
    }

    private readonly RepeaterMaterializer _repeaterMaterializer;

    public async ValueTask<ResolvedTreeResult> BuildAsync(
        NavAppElement rootElement,
        IEnvironment<Value> environment,
        RepeaterMaterializationStore? store,
        ScrollContainerCollector collector)
    {
        var configs = new Dictionary<NavAppElementId, ElementConfig>();
        // The root starts with no ancestor, so a repeater can go lazy only once it sits below a
        // container whose overflow is Scroll.
        var context = new BuildContext(Ancestor: null, Store: store, Collector: collector);
        var root = await Evaluate(rootElement, configs, environment, context);
        // The collector returned is the instance passed in, which was filled during the walk.
        return new ResolvedTreeResult(root, configs, collector);
    }

    /// <summary>
    /// Rebuilds only one scroll container's subtree, with a fresh config map and no collector, so
    /// nothing is registered again. If the container's evaluated overflow is Scroll, it becomes the
    /// ancestor for its own children, so eligible repeaters inside it are still read from the
    /// store.
    /// </summary>
    public async ValueTask<(ResolvedElement Node, Dictionary<NavAppElementId, ElementConfig> Configs)> BuildScrollSubtreeAsync(
        NavAppContainerElement scrollContainer,
        IEnvironment<Value> environment,
        RepeaterMaterializationStore? store)
    {
        var configs = new Dictionary<NavAppElementId, ElementConfig>();
        var node = await Evaluate(scrollContainer, configs, environment,
            new BuildContext(Ancestor: null, Store: store, Collector: null));
        return (node, configs);
    }

    private async ValueTask<ResolvedElement?> Evaluate(
        NavAppElement element,
        Dictionary<NavAppElementId, ElementConfig> results,
        IEnvironment<Value> environment,
        BuildContext context)
    {
        // Repeater is tested first, so it wins if a repeater would also match a later case.
        // Unlisted kinds yield null, and the container loop drops null children, so such elements
        // appear in neither the tree nor the map.
        var result = element switch
        {
            NavAppRepeaterElement repeater
                => await EvaluateRepeater(repeater, results, environment, context),

            NavAppContainerElement container
                => await EvaluateContainer(container, results, environment, context),

            NavAppRectangleElement rectangle
                => await EvaluateLeaf(rectangle, results, environment),

            NavAppToggleElement toggle
                => await EvaluateLeaf(toggle, results, environment),

            _ => null,
        };

        return result;
    }

    private async ValueTask<ResolvedElement?> EvaluateRepeater(
        NavAppRepeaterElement repeater,
        Dictionary<NavAppElementId, ElementConfig> results,
        IEnvironment<Value> environment,
        BuildContext context)
    {
        // The lazy path needs all three: a store, a scroll ancestor, and a parent whose growth
        // axis matches that ancestor's scroll axis. Otherwise the repeater is materialized now.
        if (context.Store is { } store
            && context.Ancestor is { } ancestor
            && LazyEligibility.IsEligible(ancestor))
        {
            // The first visit creates the state and later visits reuse it.
            var state = store.GetOrCreate((string)repeater.Id);
            context.Collector?.RegisterLazyRepeater(ancestor.ScrollableAncestorId, repeater);

            // Copies the stored item configs into this build's map so the ids of items already
            // inflated still resolve; an existing entry with the same id is overwritten.
            foreach (var (id, config) in state.ItemConfigsById)
            {
                results[id] = config;
            }

            // Children come only from the stored inflated items, not from evaluating the
            // repeater's expression here.
            return new ResolvedElement(
                repeater,
                state.InflatedItems.Select(child => RehydrateNestedLazyRepeaters(child, store, results)).ToList());
        }

        // A non-lazy repeater is expanded up to MaterializationBudget.Cap, with the materializer
        // writing into the same results map.
        return await _repeaterMaterializer.MaterializeAsync(
            repeater,
            results,
            environment,
            MaterializationBudget.Cap);
    }

    /// <summary>
    /// Walks the cached nodes and swaps in each nested repeater's current stored items and configs,
    /// so nested repeaters follow the store and not the children captured in the cached node.
    /// </summary>
    private static ResolvedElement RehydrateNestedLazyRepeaters(
        ResolvedElement node,
        RepeaterMaterializationStore store,
        Dictionary<NavAppElementId, ElementConfig> results)
    {
        // A nested repeater with no store entry falls through, keeps its cached children, and
        // still has them walked below.
        if (node.Element is NavAppRepeaterElement nested
            && store.TryGet((string)nested.Id, out var state))
        {
            foreach (var (id, config) in state.ItemConfigsById)
            {
                results[id] = config;
            }

            return node with
            {
                Children = state.InflatedItems
                    .Select(child => RehydrateNestedLazyRepeaters(child, store, results))
                    .ToList(),
            };
        }

        // A node with no children is returned as it is, with no copy made.
        if (node.Children.Count == 0)
        {
            return node;
        }

        var children = node.Children
            .Select(child => RehydrateNestedLazyRepeaters(child, store, results))
            .ToList();
        return node with { Children = children };
    }

    private async ValueTask<ResolvedElement?> EvaluateContainer(
        NavAppContainerElement container,
        Dictionary<NavAppElementId, ElementConfig> results,
        IEnvironment<Value> environment,
        BuildContext context)
    {
        // The evaluated property values are mapped into a flex style and a set of attributes, and
        // the style decides how the children's context is set up.
        var (style, attributes) = FlexPropertyMapper.Map(
            await ExpressionEvaluator.EvaluateProperties(container.Expression, environment));
        results[container.Id] = new ElementConfig(style, attributes);

        var childContext = context;
        // A scroll container becomes the new ancestor for its subtree and replaces any outer one,
        // so a repeater is judged against the innermost scroll axis.
        if (style.Overflow == FlexOverflow.Scroll)
        {
            var axis = LayoutPassRunner.ToScrollAxis(style.FlexDirection);
            context.Collector?.RegisterScrollContainer(container, axis, environment);

            childContext = context with
            {
                Ancestor = new AncestorContext(axis, container.Id, style),
            };
        }
        else if (context.Ancestor is { } ancestor)
        {
            childContext = context with
            {
                Ancestor = ancestor with { ParentStyle = style },
            };
        }

        var children = new List<ResolvedElement>(container.Children.Count);
        foreach (var child in container.Children)
        {
            var node = await Evaluate(child, results, environment, childContext);
            // Children whose kind Evaluate does not handle are left out of the tree.
            if (node is not null)
            {
                children.Add(node);
            }
        }

        return new ResolvedElement(container, children);
    }

    /// <summary>
    /// Handles rectangles and toggles: it evaluates and maps their properties the same way as a
    /// container, and they get no children.
    /// </summary>
    private static async ValueTask<ResolvedElement?> EvaluateLeaf(
        NavAppElement element,
        Dictionary<NavAppElementId, ElementConfig> results,
        IEnvironment<Value> environment)
    {
        var (style, attributes) = FlexPropertyMapper.Map(
            await ExpressionEvaluator.EvaluateProperties(element.Expression, environment));
        results[element.Id] = new ElementConfig(style, attributes);
        return new ResolvedElement(element, []);
    }
}
