/*
 * Bundles a resolved root element with its per-element configs keyed by id and a scroll container
 * collector.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

internal sealed record ResolvedTreeResult(
    ResolvedElement Root,
    Dictionary<NavAppElementId, ElementConfig> Configs,
    ScrollContainerCollector ScrollContainers);
