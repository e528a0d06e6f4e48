/*
 * Holds the state of one evaluation, shared by the evaluator, the lazy materializer and the scroll
 * handles. It holds the expression environment, the repeater store, the scroll container
 * collector, a map from container id to its state, and a set of primed ids. AddScrollContainer
 * stores the state and returns a handle bound back to this session. Each later handle access goes
 * through GetScrollContainer.
 */
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using Client.Glossary;


namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp
{
    internal sealed class NavAppLayoutSession
    {
        private readonly Dictionary<string, ScrollContainerState> _scrollContainersById = new();
        private readonly HashSet<string> _primedScrollIds = new();

        internal NavAppLayoutSession(
            IEnvironment<Value> environment,
            RepeaterMaterializationStore store,
            ScrollContainerCollector collector)
        {
            Environment = environment;
            Store = store;
            Collector = collector;
        }

        internal IEnvironment<Value> Environment { get; }

        internal RepeaterMaterializationStore Store { get; }

        internal ScrollContainerCollector Collector { get; }

        internal ScrollContainerHandle AddScrollContainer(
            ScrollContainerInfo info, System.Drawing.SizeF boundedSize, ScrollableContainerElementInstance instance)
        {
            var id = info.Source.Id;
            // Indexing the dictionary overwrites any state already stored for the same id, so the
            // newest instance and bounded size win.
            _scrollContainersById[id] = new ScrollContainerState(info, boundedSize, instance);
            return new ScrollContainerHandle(this, id);
        }

        internal bool IsHandled(string id) => _scrollContainersById.ContainsKey(id);

        internal bool TryGetHandledScrollInstance(string id, out ScrollableContainerElementInstance instance)
        {
            if (_scrollContainersById.TryGetValue(id, out var state))
            {
                instance = state.Instance;
                return true;
            }

            // On a miss the out value is null despite its non-nullable type, so callers must check
            // the return value first.
            instance = null!;
            return false;
        }

        /// <summary>
        /// Adding an id that is already primed has no effect, because the set ignores duplicates.
        /// </summary>
        internal void MarkPrimed(NavAppElementId id) => _primedScrollIds.Add(id);

        internal bool IsPrimed(NavAppElementId id) => _primedScrollIds.Contains(id);


        /// <summary>
        /// Throws for any id that was never passed to AddScrollContainer, so handles only work
        /// after registration.
        /// </summary>
        internal ScrollContainerState GetScrollContainer(NavAppElementId id)
            => _scrollContainersById.TryGetValue(id, out var state)
                ? state
                : throw new InvalidOperationException($"Unknown scroll container '{id}'.");
    }
}
