using System.Collections.Generic;
using Client.Shared.FlexboxEngine;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass
{
    /// <summary>
    /// FlexNode is init-settable so a copy can swap the layout node while keeping the source and
    /// child entries.
    /// </summary>
    internal sealed record FlexBuildNode(
        FlexNode FlexNode,
        ResolvedTree.ResolvedElement Source,
        IReadOnlyList<FlexChildEntry> ChildEntries)
    {
        public FlexNode FlexNode { get; init; } = FlexNode;
    }

    /// <summary>Ordered child entry for grouped emission — direct child node, or repeater wrapper with flattened subtree children.</summary>
    internal abstract record FlexChildEntry
    {
        public sealed record DirectChild(FlexBuildNode Node) : FlexChildEntry;

        /// <summary>
        /// Holds the repeater and its inflated children together, so grouping is kept while the
        /// children are emitted as flat siblings.
        /// </summary>
        public sealed record RepeaterGroup(
            ResolvedTree.ResolvedElement Repeater,
            IReadOnlyList<FlexBuildNode> FlattenedChildren) : FlexChildEntry;
    }
}
