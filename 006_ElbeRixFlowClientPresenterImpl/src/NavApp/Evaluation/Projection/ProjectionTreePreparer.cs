/*
 * Rebuilds a resolved element tree so that each repeater listed as lazy under a scroll container
 * takes the item subtrees held for it in the store instead of its resolved children. It also
 * builds a matching map from element id to config. Prepare gathers the lazy repeater ids into a
 * set and starts one recursive walk, which returns the rewritten nodes and fills a shared config
 * dictionary as it goes. With no lazy containers, the inputs come back untouched.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Projection;

/// <summary>
/// Replaces projection placeholders with the store's accumulated children, in
/// the resolved tree (where scroll-anchored lazy repeaters were left as
/// placeholders) and in the map of element ids to configs.
/// </summary>
internal static class ProjectionTreePreparer
{
    public static (ResolvedElement Root, IReadOnlyDictionary<NavAppElementId, ElementConfig> Configs) Prepare(ResolvedElement initialRoot, IReadOnlyDictionary<NavAppElementId, ElementConfig> initialConfigs, IReadOnlyCollection<ScrollContainerInfo> lazyScrollContainers, RepeaterMaterializationStore store)
    {
        if (lazyScrollContainers.Count == 0)
        {
            return (initialRoot, initialConfigs);
        }

        var lazyRepeaterIds = lazyScrollContainers
            .SelectMany(scrollContainer => scrollContainer.LazyRepeaters)
            .Select(repeater => repeater.Id)
            .ToHashSet();
        // When lazy containers exist, the returned map starts empty. It ends up holding only the
        // configs of nodes the walk reaches plus the materialized item configs, so configs of
        // discarded placeholder children drop out.
        var projectionConfigs = new Dictionary<NavAppElementId, ElementConfig>();
        return (ReplaceLazyRepeaterPlaceholders(initialRoot, lazyRepeaterIds, store, initialConfigs, projectionConfigs), projectionConfigs);
    }

    private static ResolvedElement ReplaceLazyRepeaterPlaceholders(ResolvedElement resolved, HashSet<NavAppElementId> lazyRepeaterIds, RepeaterMaterializationStore store, IReadOnlyDictionary<NavAppElementId, ElementConfig> initialConfigs, Dictionary<NavAppElementId, ElementConfig> projectionConfigs)
    {
        if (initialConfigs.TryGetValue(resolved.Element.Id, out var config))
        {
            projectionConfigs[resolved.Element.Id] = config;
        }

        if (resolved.Element is global::Client.Core.Execution.NavAppRepeaterElement repeater && lazyRepeaterIds.Contains(repeater.Id))
        {
            // With nothing stored for this repeater yet, it gets no children at all rather than
            // keeping its placeholders.
            if (!store.TryGet(repeater.Id, out var materialization))
            {
                return resolved with { Children = [] };
            }

            // Item configs are written after the repeater's own config and overwrite any earlier
            // entry with the same id.
            foreach (var (itemId, itemConfig) in materialization.ItemConfigsById)
            {
                projectionConfigs[itemId] = itemConfig;
            }

            // Inflated items are walked as well, so lazy repeaters nested inside them are replaced
            // the same way.
            var materializedChildren = materialization.InflatedItems
                .Select(child => ReplaceLazyRepeaterPlaceholders(child, lazyRepeaterIds, store, initialConfigs, projectionConfigs))
                .ToList();
            return resolved with { Children = materializedChildren };
        }

        if (resolved.Children.Count == 0)
        {
            return resolved;
        }

        var children = resolved.Children
            .Select(child => ReplaceLazyRepeaterPlaceholders(child, lazyRepeaterIds, store, initialConfigs, projectionConfigs))
            .ToList();
        return resolved with { Children = children };
    }
}
