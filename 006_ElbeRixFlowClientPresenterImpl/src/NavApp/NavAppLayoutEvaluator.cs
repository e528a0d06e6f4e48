/*
 * Turns a root element and a viewport into a laid-out instance tree, and returns a handle for each
 * scroll container that has lazy repeaters so that it can be extended later. The constructor gives
 * the projector and the lazy materializer the same layout pass runner, instance builder and size
 * provider, and also passes the resolved tree builder to the materializer. EvaluateFull builds the
 * resolved tree once and projects it. It then primes each lazy container using the bounded size
 * from that first projection, and projects the same tree again. Priming and projection share the
 * repeater store that the session holds.
 */
using Client.Core.Execution;
using Client.Core.Page;
using Client.Shared.FlexboxEngine;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Expression;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ExtendScrollable;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Projection;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Flow.Client.Presenter.Validation;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp
{
    public class NavAppLayoutEvaluator : INavAppLayoutEvaluator
    {
        private readonly ResolvedTreeBuilder _resolvedBuilder;

        private readonly NavAppInstanceProjector _projector;

        private readonly LazyScrollMaterializer _lazyMaterializer;

        public NavAppLayoutEvaluator(
            IFlexLayoutEngine flexLayoutEngine,
            INavAppComponentMeasurer componentMeasurer)
        {
            _resolvedBuilder = new ResolvedTreeBuilder();
            var layoutPassRunner = new LayoutPassRunner(flexLayoutEngine);
            var elementInstanceBuilder = new ElementInstanceBuilder(layoutPassRunner, null);
            var sizeProvider = new NavAppComponentSizeProvider(componentMeasurer);

            _projector = new NavAppInstanceProjector(layoutPassRunner, elementInstanceBuilder, sizeProvider);

            _lazyMaterializer = new LazyScrollMaterializer(
                _resolvedBuilder,
                layoutPassRunner,
                elementInstanceBuilder,
                sizeProvider);
        }

        public async ValueTask<NavAppEvaluationResult> EvaluateFull(NavAppElement rootElement, NavAppViewport viewport)
        {
            // The environment is built only from the viewport's width and height, so expressions
            // in the tree are evaluated against those two values.
            var environment = EvaluationEnvironmentBuilder.Build(viewport.Width, viewport.Height);
            // The store, collector and session are new on every call, so nothing carries over
            // between evaluations. The returned handles keep this session alive for later
            // extension.
            var store = new RepeaterMaterializationStore();
            var collector = new ScrollContainerCollector();
            var session = new NavAppLayoutSession(environment, store, collector);

            var initialTree = await _resolvedBuilder.BuildAsync(rootElement, environment, store, collector);

            // When the root resolves to nothing, the result is an empty container carrying the
            // root's id and no scroll handles, and no projection is run.
            if (initialTree.Root is null)
            {
                return new NavAppEvaluationResult(
                    EmptyFor(rootElement.Id),
                    Array.Empty<ScrollContainerHandle>());
            }

            // This first projection is used only for its index. It supplies the bounded viewport
            // size of each scroll container before any lazy content exists.
            var (rootInstance, initialIndex) = Project(initialTree, store, viewport);

            // Prime each lazy scroll container whose bounded size is known from the first projection.
            foreach (var info in collector.GetScrollContainersInOrder())
            {
                // A container is skipped when it has no lazy repeaters, when the session already
                // lists it as primed, or when the first projection produced no bounded size for
                // its id.
                if (info.LazyRepeaters.Count == 0) continue;
                if (session.IsPrimed(info.Source.Id)) continue;
                if (!initialIndex.TryGetBoundedSize(info.Source.Id, out var boundedSize)) continue;

                await _lazyMaterializer.PrimeInitialAsync(info, session, boundedSize);
            }

            // The same resolved tree is projected a second time, with the store that priming used,
            // so the final instances reflect whatever priming placed there.
            var (finalRoot, finalIndex) = Project(initialTree, store, viewport);

            var scrollHandles = new List<ScrollContainerHandle>();
            foreach (var info in collector.GetScrollContainersInOrder()
                         .Where(info => info.LazyRepeaters.Count > 0))
            {
                // A handle is made only for a lazy container that also appears in the final index.
                // AddScrollContainer is keyed by id, so a repeated id replaces the earlier state.
                if (finalIndex.TryGetInstance(info.Source.Id, out var instance))
                    scrollHandles.Add(session.AddScrollContainer(info, instance.BoundedSize, instance));
            }

            return new NavAppEvaluationResult(finalRoot, scrollHandles);
        }

        /// <summary>
        /// Runs the full pipeline against an initial tree, returning both the projected instance
        /// tree and a parallel <see cref="ScrollContainerInstanceIndex"/>. The index lets callers
        /// query bounded viewport size for any scroll container by element id without re-running
        /// the projection's layout pass.
        /// </summary>
        private (IElementInstance Instance, ScrollContainerInstanceIndex Index) Project(
            ResolvedTreeResult initialTree,
            RepeaterMaterializationStore store,
            NavAppViewport viewport)
        {
            // The lazy containers are taken from the tree's own scroll container list, not from
            // the collector passed to EvaluateFull.
            var lazyContainers = initialTree.ScrollContainers.GetScrollContainersInOrder()
                .Where(info => info.LazyRepeaters.Count > 0)
                .ToList();

            var (resolved, configs) = ProjectionTreePreparer.Prepare(
                initialTree.Root!, initialTree.Configs, lazyContainers, store);

            // If the projector returns null, an empty container with the root's id takes its
            // place, so an index can still be built.
            var instance = _projector.ProjectRoot(resolved, configs, viewport) ?? EmptyFor(initialTree.Root!.Element.Id);

            return (instance, ScrollContainerInstanceIndex.From(instance));
        }

        /// <summary>Extends a lazily materialised scroll container.</summary>
        public ValueTask<ScrollableExtension> ExtendScrollableSubtree(ScrollContainerHandle handle)
            => _lazyMaterializer.ExtendAsync(handle);

        /// <summary>Fallback container element returned when the root resolves to nothing.</summary>
        private static ContainerElementInstance EmptyFor(NavAppElementId id)
            => new(id, Layout.Empty, Array.Empty<IElementInstance>());
    }
}
