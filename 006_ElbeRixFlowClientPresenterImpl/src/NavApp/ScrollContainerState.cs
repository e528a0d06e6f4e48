/*
 * Mutable per-container record: the collector's info, a bounded size fixed at creation, and a
 * current instance that handles can replace.
 */
using Client.Core.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp
{
    internal sealed class ScrollContainerState
    {
        internal ScrollContainerState(ScrollContainerInfo info, System.Drawing.SizeF boundedSize, ScrollableContainerElementInstance instance)
        {
            Info = info;
            BoundedSize = boundedSize;
            Instance = instance;
        }

        internal ScrollContainerInfo Info { get; }

        internal System.Drawing.SizeF BoundedSize { get; }

        internal ScrollableContainerElementInstance Instance { get; set; }

        internal ScrollAxis ScrollAxis => Info.Axis;

        private List<NavAppRepeaterElement> LazyRepeaters => Info.LazyRepeaters;

        /// <summary>
        /// The container counts as exhausted when it has no lazy repeaters, or when every repeater
        /// has a store entry that reports itself exhausted. A repeater with no store entry counts
        /// as not exhausted. For example, with one exhausted repeater and one not yet in the store,
        /// the result is false.
        /// </summary>
        internal bool IsExhausted(RepeaterMaterializationStore store)
            => LazyRepeaters.Count == 0 || LazyRepeaters.All(repeater =>
                store.TryGet(repeater.Id, out var state) && state.IsExhausted);
    }
}
