using System.Collections.Generic;
using Client.Glossary;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization
{
    /// <summary>
    /// Per-repeater materialization state, retained across re-evaluations so scrolling
    /// materializes more items without re-binding those already materialized.
    /// </summary>
    internal sealed class RepeaterMaterializationState
    {
        /// <summary>Number of source items currently materialized.</summary>
        public int MaterializedCount { get; set; }

        /// <summary>Live source item values, retained so further items may be materialized
        /// later. Null for non-live/non-materializable sources.</summary>
        public IReadOnlyList<Value> Source { get; set; }

        /// <summary>Whether the source has no further items to materialize.</summary>
        public bool IsExhausted { get; set; }

        /// <summary>Inflated (not yet measured) item subtrees retained across re-evaluations.
        /// Index-aligned with the materialized source prefix. A scroll slice INHERITS these and
        /// inflates only the new trailing items, so already-materialized items are never re-inflated.</summary>
        public List<ResolvedElement> InflatedItems { get; } = new();

        /// <summary>Per-item element configs (layout etc.) for every element that has been
        /// inflated, keyed by id. Retained across reuse so the scroll measurement pass can re-read
        /// each already-materialized item's own config (e.g. its width) and reproduce the layout
        /// sizes of the full render. Only config is kept, not the live elements, so retention is cheap.</summary>
        public Dictionary<NavAppElementId, ElementConfig> ItemConfigsById { get; } = new();
    }
}
