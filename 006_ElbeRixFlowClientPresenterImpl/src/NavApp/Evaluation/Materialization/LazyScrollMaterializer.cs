using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Client.Core.Execution;
using Client.Glossary;
using Client.Shared.FlexboxEngine;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Diffing;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Projection;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization
{
    /// <summary>
    /// Materializes a lazy scroll container's content on demand. The initial pass over-provisions a first
    /// chunk of twice the viewport span; each later extension continues the active repeater in bounded
    /// slices, stopping once the measured natural extent covers the target (or the repeaters exhaust).
    /// </summary>
    internal sealed class LazyScrollMaterializer
    {
        private readonly ResolvedTreeBuilder _resolvedBuilder;
        private readonly LayoutPassRunner _layoutPassRunner;
        private readonly ElementInstanceBuilder _instanceBuilder;
        private readonly NavAppComponentSizeProvider _componentSizes;

        public LazyScrollMaterializer(
            ResolvedTreeBuilder resolvedBuilder,
            LayoutPassRunner layoutPassRunner,
            ElementInstanceBuilder instanceBuilder,
            NavAppComponentSizeProvider componentSizes)
        {
            _resolvedBuilder = resolvedBuilder;
            _layoutPassRunner = layoutPassRunner;
            _instanceBuilder = instanceBuilder;
            _componentSizes = componentSizes;
        }

        /// <summary>
        /// Primes a container's initial chunk. Over-provisions the first chunk (twice the container's
        /// main-axis extent) so the container is taller than its viewport and the scroll reports an
        /// overflow rather than being mistaken for content that already fills it.
        /// </summary>
        public async Task PrimeInitialAsync(ScrollContainerInfo info, NavAppLayoutSession session, SizeF boundedSize)
        {
            // Marked before advancing, so a nested container reached again while this one is
            // priming is not primed twice.
            session.MarkPrimed(info.Source.Id);
            // Example: a 400-high vertical viewport gives a target of 800, so the first chunk aims
            // past one screen.
            float targetMainSpan = ScrollInnerLayout.SizeOnAxis(boundedSize, info.Axis) * MaterializationBudget.ViewportFillFactor;
            await AdvanceActiveRepeater(
                info, session, boundedSize, knownExtent: 0f, targetExtent: targetMainSpan, maxNewItems: MaterializationBudget.MaxChunk);
        }

        /// <summary>
        /// Materializes more of a lazy scroll container's content so the next frame can move past the
        /// container's current overflow end, returning the reflow mutations to apply on the main thread.
        /// It continues the active repeater until the measured natural extent covers the known extent plus
        /// one viewport span or the repeaters are exhausted. Also adds handles for nested lazy scroll
        /// containers that appear in the new instance.
        /// </summary>
        public async ValueTask<ScrollableExtension> ExtendAsync(ScrollContainerHandle handle)
        {
            NavAppLayoutSession session = handle.Session;
            ScrollContainerState state = handle.State;
            ScrollContainerInfo info = state.Info;
            SizeF bounded = state.BoundedSize;
            float mainSpan = ScrollInnerLayout.SizeOnAxis(bounded, state.ScrollAxis);
            float knownExtent = ScrollInnerLayout.SizeOnAxis(handle.Instance.ContentSize, state.ScrollAxis);
            // One more viewport span past the current content end, so the next frame can scroll a
            // full screen further.
            float targetExtent = knownExtent + mainSpan;

            ScrollMeasurement? measurement =
                await AdvanceActiveRepeater(info, session, bounded, knownExtent, targetExtent, MaterializationBudget.MaxChunk);

            // The reuse builder is keyed by this container's id, so its own instance is rebuilt
            // while handled nested containers keep theirs.
            ScrollableContainerElementInstance newInstance =
                BuildScrollInstance(ReusingInstanceBuilder(session, (string)info.Source.Id), handle.Instance, bounded, measurement);
            List<ScrollContainerHandle> newHandles = HandleNewNestedScrolls(handle.Session, newInstance);
            // Mutations are computed against the old instance before it is replaced on the handle.
            IReadOnlyList<LayoutMutation> mutations = LayoutMutationBuilder.Build(handle.Instance, newInstance);
            handle.Instance = newInstance;
            return new ScrollableExtension(mutations, handle.IsExhausted, newInstance, newHandles);
        }

        /// <summary>
        /// Adds handles for nested lazy scroll containers that are now in the collector, not yet handled,
        /// and present in the new instance. Uses the instance itself as authoritative subtree membership.
        /// </summary>
        private static List<ScrollContainerHandle> HandleNewNestedScrolls(
            NavAppLayoutSession session,
            ScrollableContainerElementInstance newInstance)
        {
            var index = ScrollContainerInstanceIndex.From(newInstance);
            var newHandles = new List<ScrollContainerHandle>();
            foreach (ScrollContainerInfo candidate in session.Collector.GetScrollContainersInOrder())
            {
                // Only containers with lazy repeaters need a handle; others have nothing to
                // extend.
                if (candidate.LazyRepeaters.Count == 0) continue;
                if (session.IsHandled((string)candidate.Source.Id)) continue;
                // Only containers present in the built instance get a handle, since the collector
                // may hold ids outside this subtree.
                if (index.TryGetInstance((string)candidate.Source.Id, out ScrollableContainerElementInstance nestedInstance))
                {
                    newHandles.Add(session.AddScrollContainer(candidate, nestedInstance.BoundedSize, nestedInstance));
                }
            }
            return newHandles;
        }

        private static ScrollableContainerElementInstance BuildScrollInstance(
            ElementInstanceBuilder instanceBuilder,
            ScrollableContainerElementInstance previous,
            SizeF bounded,
            ScrollMeasurement? measurement)
        {
            // No measurement means nothing was inflated or the subtree could not be built, so the
            // current instance is kept and the mutations are empty.
            if (!measurement.HasValue) return previous;
            ScrollMeasurement m = measurement.GetValueOrDefault();
            return instanceBuilder.BuildScrollableFromSubtree(
                m.Flex, previous.Layout, bounded, m.Configs, m.Inner, m.ContentSize);
        }

        /// <summary>
        /// Inflates the active lazy repeater one bounded slice at a time until the measured natural extent
        /// reaches the target, the item limit is reached, or no progress can be made. After each slice, any
        /// newly contained lazy nested scroll containers are primed before the content is measured.
        /// Returns the measurement of the last measured state.
        /// </summary>
        private async Task<ScrollMeasurement?> AdvanceActiveRepeater(
            ScrollContainerInfo info,
            NavAppLayoutSession session,
            SizeF bounded,
            float knownExtent,
            float targetExtent,
            int maxNewItems)
        {
            NavAppRepeaterElement active = FindActiveRepeater(info, session.Store);
            if (active == null) return null;

            RepeaterMaterializationState state = session.Store.GetOrCreate((string)active.Id);
            // A prior count gives an average extent per item to size the first slice; with none
            // yet, the fixed GrowSlice of 8 is used.
            int chunk = state.MaterializedCount > 0 ? EstimateSlice(knownExtent, targetExtent, state.MaterializedCount) : MaterializationBudget.GrowSlice;
            var inflationContext = new BuildContext(null, session.Store, session.Collector);
            ScrollMeasurement? lastMeasurement = null;
            int added = 0;

            // Three bounds end the loop: an estimate of zero means the target is already met,
            // maxNewItems caps one call, and an exhausted state means the source has nothing left.
            while (chunk > 0 && added < maxNewItems && !state.IsExhausted)
            {
                // A slice can bind new nested lazy scroll containers. They are primed with their own
                // initial chunk before this container's content is measured.
                var knownScrollIdsBefore = session.Collector.GetScrollContainersInOrder()
                    .Select(c => c.Source.Id)
                    .ToHashSet();

                // The last slice is trimmed so added never passes maxNewItems; with MaxChunk 200,
                // 190 added and an estimate of 40, only 10 are inflated.
                int slice = Math.Min(chunk, maxNewItems - added);
                int appended = await _resolvedBuilder.RepeaterMaterializer.InflateSliceAsync(
                    active, info.Environment, state, slice, inflationContext);
                // No appended items means no progress, so the loop stops rather than measuring the
                // same content again.
                if (appended == 0) break;
                added += appended;

                List<ScrollContainerInfo> newlyContainedLazyScrolls = session.Collector.GetScrollContainersInOrder()
                    .Where(c => c.LazyRepeaters.Count > 0 && !knownScrollIdsBefore.Contains(c.Source.Id))
                    .ToList();

                if (newlyContainedLazyScrolls.Count > 0)
                {
                    await PrimeNestedScrollContainers(info, session, bounded, newlyContainedLazyScrolls);
                }

                ScrollMeasurement? current = await MeasureScrollContent(info, session, bounded);
                if (!current.HasValue) break;

                ScrollMeasurement m = current.GetValueOrDefault();
                lastMeasurement = current;
                // NaturalExtent is the measured main-axis length of all content, so once it
                // reaches the target the remaining estimate is zero and no further slice is
                // needed.
                if (m.NaturalExtent >= targetExtent) break;
                // Re-estimated from the fresh measurement, so each slice is sized by the average
                // item extent seen so far.
                chunk = EstimateSlice(m.NaturalExtent, targetExtent, state.MaterializedCount);
            }
            return lastMeasurement;
        }

        /// <summary>
        /// Primes nested container candidates that are now discovered by the parent's current measured
        /// subtree. This is how a lazy scroll inside a lazy scroll gets its first chunk.
        /// </summary>
        private async Task PrimeNestedScrollContainers(
            ScrollContainerInfo parentInfo,
            NavAppLayoutSession session,
            SizeF parentBounded,
            IReadOnlyList<ScrollContainerInfo> candidates)
        {
            List<ScrollContainerInfo> pending = candidates
                .Where(candidate => !session.IsPrimed(candidate.Source.Id))
                .ToList();
            if (pending.Count == 0) return;

            // The parent is measured with the new slice first, because a nested container's
            // bounded size comes from its place in the parent's layout.
            ScrollMeasurement? current = await MeasureScrollContent(parentInfo, session, parentBounded);
            if (!current.HasValue) return;

            ScrollMeasurement m = current.GetValueOrDefault();
            var parent = ReusingInstanceBuilder(session, (string)parentInfo.Source.Id)
                .BuildScrollableFromSubtree(m.Flex, Layout.Empty, parentBounded, m.Configs, m.Inner, m.ContentSize);
            ScrollContainerInstanceIndex index = ScrollContainerInstanceIndex.From(parent);

            foreach (ScrollContainerInfo candidate in pending)
            {
                // Checked again inside the loop, because priming one candidate can prime another
                // through its own nested slices.
                if (session.IsPrimed(candidate.Source.Id)) continue;
                // A candidate with no bounded size in the parent's instance is skipped and not
                // primed here.
                if (!index.TryGetBoundedSize((string)candidate.Source.Id, out SizeF childBounded)) continue;
                await PrimeInitialAsync(candidate, session, childBounded);
            }
        }

        /// <summary>
        /// Estimates how many more items are needed to grow from the current extent to the target, from
        /// the average extent per materialized item, over-provisioned and clamped to the slice bounds.
        /// </summary>
        private static int EstimateSlice(float currentExtent, float targetExtent, int materializedItems)
        {
            float remaining = targetExtent - currentExtent;
            if (remaining <= 0f) return 0;
            // Without items or extent there is no per-item average, and dividing by zero is
            // avoided by falling back to GrowSlice.
            if (materializedItems <= 0 || currentExtent <= 0f) return MaterializationBudget.GrowSlice;

            // Example: 1000 extent over 20 items gives 50 per item; 600 remaining is 12 items,
            // times 1.25 is 15, inside the 8 to 200 clamp.
            float perItem = currentExtent / materializedItems;
            // The lower clamp keeps a slice from shrinking to one or two items when only a little
            // extent is missing.
            return Math.Clamp(
                (int)MathF.Ceiling(remaining / perItem * MaterializationBudget.SliceOverProvisionFactor),
                MaterializationBudget.GrowSlice,
                MaterializationBudget.MaxChunk);
        }

        /// <summary>The first lazy repeater of the container that has no state yet or is not exhausted.</summary>
        private static NavAppRepeaterElement FindActiveRepeater(ScrollContainerInfo info, RepeaterMaterializationStore store)
        {
            foreach (NavAppRepeaterElement repeater in info.LazyRepeaters)
            {
                // A repeater with no state has not started yet, so it counts as active; repeaters
                // run in order, and later ones wait until earlier ones are exhausted.
                if (!store.TryGet((string)repeater.Id, out RepeaterMaterializationState repeaterState) || !repeaterState.IsExhausted)
                {
                    return repeater;
                }
            }
            // Null means every lazy repeater is exhausted, and callers treat that as nothing to
            // advance.
            return null;
        }

        /// <summary>A measured scroll content state: its flex tree, inner layout, content size, natural
        /// main-axis extent and element configs.</summary>
        private readonly record struct ScrollMeasurement(
            FlexBuildNode Flex,
            FlexLayoutResult Inner,
            SizeF ContentSize,
            float NaturalExtent,
            IReadOnlyDictionary<NavAppElementId, ElementConfig> Configs);

        /// <summary>
        /// Builds and measures the scroll container's current content subtree. Returns null when the
        /// subtree or its flex root could not be built.
        /// </summary>
        private async Task<ScrollMeasurement?> MeasureScrollContent(
            ScrollContainerInfo info, NavAppLayoutSession session, SizeF bounded)
        {
            var (rootNode, configs) = await _resolvedBuilder.BuildScrollSubtreeAsync(info.Source, info.Environment, session.Store);
            // A null root means the subtree could not be built, and callers stop advancing.
            if (rootNode == null) return null;

            // Already handled nested scroll containers are measured at their bounded size instead of
            // their full content; the measured container itself is laid out normally.
            FlexBuildNode flexRoot = new FlexTreeBuilder(
                configs,
                _componentSizes,
                SubstituteHandledScrollBox(session, (string)info.Source.Id)).BuildRoot(rootNode);
            if (flexRoot == null) return null;

            (FlexLayoutResult inner, SizeF contentSize) = ScrollInnerLayout.Measure(_layoutPassRunner, flexRoot.FlexNode, info.Axis, bounded);
            float naturalExtent = ContentExtentCalculator.ComputeNaturalExtent(inner, info.Axis);
            return new ScrollMeasurement(flexRoot, inner, contentSize, naturalExtent, configs);
        }

        private static Func<NavAppElementId, FlexSize?> SubstituteHandledScrollBox(
            NavAppLayoutSession session,
            string measuredId)
        {
            return id =>
            {
                // The measured container itself yields null so it is laid out at full content
                // size; a handled nested container is fixed to its bounded box so its own growth
                // does not change this container's extent.
                return (string)id == measuredId ||
                    !session.TryGetHandledScrollInstance((string)id, out ScrollableContainerElementInstance handledInstance)
                    ? null
                    : new FlexSize(handledInstance.BoundedSize.Width, handledInstance.BoundedSize.Height);
            };
        }

        private ElementInstanceBuilder ReusingInstanceBuilder(NavAppLayoutSession session, string measuredId)
        {
            // Reuse the instances of already handled nested scroll containers; the measured container
            // itself is rebuilt.
            return _instanceBuilder.WithReuse(id =>
            {
                // Returning null for the measured id forces it to be rebuilt; other handled ids
                // reuse their current instance.
                return id == measuredId ||
                    !session.TryGetHandledScrollInstance(id, out ScrollableContainerElementInstance handledInstance)
                    ? null
                    : handledInstance;
            });
        }
    }
}
